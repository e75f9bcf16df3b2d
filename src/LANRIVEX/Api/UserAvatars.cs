/*
 * Sends a list of friend codes to the "user/avatars" path with MsgPack on. Serialize encodes the
 * UserAvatarsRequest. Deserialize stores a UserAvatarsResponse in the inherited Response, whose
 * data holds a list of Avatar entries, and ApiResponse casts it back.
 */
using Belterio.Serialization;
using LANRIVEX.Api;
using System.Collections;
using System.Collections.Generic;

// ----------------------------------------------------------------------------
//  アバター取得
// ----------------------------------------------------------------------------
namespace LANRIVEX.Api
{
    public class ApiUserAvatars : ApiBase
    {
        public ApiUserAvatars(UserAvatarsRequest request)
        {
            this.Request = request;

            this.Url = "user/avatars";
            this.IsMsgPack = true;
        }
        public UserAvatarsRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            var serializer = new MsgPackSerializer();
            // Only the Request object, with its single "friend_codes" key, is encoded.
            return serializer.Serialize(this.Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            var serializer = new MsgPackSerializer();
            this.Response = serializer.Deserialize<UserAvatarsResponse>(bytes);
        }

        public UserAvatarsResponse ApiResponse
        {
            // A null Response yields null; a Response of another type throws InvalidCastException.
            get { return (UserAvatarsResponse)this.Response; }
        }

        /// <summary>
        /// The body is empty, so the dictionary passed in is not read.
        /// </summary>
        protected override void onSetParameter(IDictionary response)
        {
        }
    }

    [System.Serializable]
    public class UserAvatarsRequest
    {
        /// <summary>
        /// A list, so one call can ask for several users' avatars.
        /// </summary>
        [SerializeInfo("friend_codes")]
        public List<string> FriendCodes { get; set; }
    }

    [System.Serializable]
    public class UserAvatarsResponseData
    {
        [SerializeInfo("avatars")]
        public List<Avatar> Avatars { get; set; }
    }

    [System.Serializable]
    public class UserAvatarsResponse : ApiResponseBase
    {
        [SerializeInfo("response", isModel: true)]
        public UserAvatarsResponseData Value { get; set; }
    }
}
