/*
 * Sends a new name to the "user/name" path with MsgPack on. Serialize encodes the UserNameRequest.
 * Deserialize stores a UserNameResponse in the inherited Response, and ApiResponse casts it back.
 * The reply data class is empty.
 */
using Belterio.Serialization;
using LANRIVEX.Api;
using System;
using System.Collections;
using System.Collections.Generic;

// ----------------------------------------------------------------------------
//  ユーザー名変更
// ----------------------------------------------------------------------------
namespace LANRIVEX.Api
{
    public class ApiUserName : ApiBase
    {
        public ApiUserName(UserNameRequest request)
        {
            this.Request = request;

            this.Url = "user/name";
            this.IsMsgPack = true;
        }
        public UserNameRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            var serializer = new MsgPackSerializer();
            // Only the Request object, with its single "name" key, is encoded.
            return serializer.Serialize(this.Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            var serializer = new MsgPackSerializer();
            this.Response = serializer.Deserialize<UserNameResponse>(bytes);
        }

        public UserNameResponse ApiResponse
        {
            // A null Response yields null; a Response of another type throws.
            get { return (UserNameResponse)this.Response; }
        }

        /// <summary>
        /// The body is empty, so the dictionary argument is not read.
        /// </summary>
        protected override void onSetParameter(IDictionary response)
        {
        }
    }

    [System.Serializable]
    public class UserNameRequest
    {
        [SerializeInfo("name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// Declares no properties, so the decoded Value has nothing to read.
    /// </summary>
    [System.Serializable]
    public class UserNameResponseData
    {
    }

    [System.Serializable]
    public class UserNameResponse : ApiResponseBase
    {
        [SerializeInfo("response", isModel: true)]
        public UserNameResponseData Value { get; set; }
    }
}
