/*
 * Fetches a user's profile by friend code from the "user/profile" path with MsgPack on. Serialize
 * encodes the UserProfileRequest. Deserialize decodes the reply into a UserProfileResponse held in
 * the inherited Response, which ApiResponse casts back.
 */
using Belterio.Serialization;
using LANRIVEX.Api;
using System;
using System.Collections;
using System.Collections.Generic;

// ----------------------------------------------------------------------------
//  団メバーのプロフィール取得
// ----------------------------------------------------------------------------
namespace LANRIVEX.Api
{
    public class ApiUserProfile : ApiBase
    {
        public ApiUserProfile(UserProfileRequest request)
        {
            this.Request = request;

            this.Url = "user/profile";
            this.IsMsgPack = true;
        }
        public UserProfileRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            var serializer = new MsgPackSerializer();
            // Only the Request object is encoded, so FriendCode is the whole payload.
            return serializer.Serialize(this.Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            var serializer = new MsgPackSerializer();
            this.Response = serializer.Deserialize<UserProfileResponse>(bytes);
        }

        public UserProfileResponse ApiResponse
        {
            // A null Response yields null, and a Response of another type throws
            // InvalidCastException.
            get { return (UserProfileResponse)this.Response; }
        }

        /// <summary>
        /// The body is empty, so the dictionary passed in is not read here.
        /// </summary>
        protected override void onSetParameter(IDictionary response)
        {
        }
    }

    [System.Serializable]
    public class UserProfileRequest
    {
        [SerializeInfo("friend_code")]
        public string FriendCode { get; set; }
    }
}
