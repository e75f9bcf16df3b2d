/*
 * Sends a friend code to the "friendship/purge" path with MsgPack on. Serialize encodes the
 * PurgeFriendshipRequest, and Deserialize stores a PurgeFriendshipResponse in the inherited
 * Response. The response data class declares no fields, so ApiResponse yields the wrapper, whose
 * Value holds nothing to read.
 */
using Belterio.Serialization;
using LANRIVEX.Api;
using System;
using System.Collections;
using System.Collections.Generic;

// ----------------------------------------------------------------------------
//  フレンド解消申請
// ----------------------------------------------------------------------------
namespace LANRIVEX.Api
{
    public class ApiPurgeFriendship : ApiBase
    {
        public ApiPurgeFriendship(PurgeFriendshipRequest request)
        {
            this.Request = request;

            this.Url = "friendship/purge";
            this.IsMsgPack = true;
        }
        public PurgeFriendshipRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            var serializer = new MsgPackSerializer();
            // The request's only serialized key is "friend_code".
            return serializer.Serialize(this.Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            var serializer = new MsgPackSerializer();
            this.Response = serializer.Deserialize<PurgeFriendshipResponse>(bytes);
        }

        public PurgeFriendshipResponse ApiResponse
        {
            // Returns null if Response is null, and throws if Response holds another type.
            get { return (PurgeFriendshipResponse)this.Response; }
        }

        /// <summary>
        /// The body is empty, so the dictionary passed in is not read by this class.
        /// </summary>
        protected override void onSetParameter(IDictionary response)
        {
        }
    }

    [System.Serializable]
    public class PurgeFriendshipRequest
    {
        [SerializeInfo("friend_code")]
        public string FriendCode { get; set; }
    }

    /// <summary>
    /// Declares no properties; the "response" key still binds to it, but it exposes nothing.
    /// </summary>
    [System.Serializable]
    public class PurgeFriendshipResponseData
    {
    }

    [System.Serializable]
    public class PurgeFriendshipResponse : ApiResponseBase
    {
        [SerializeInfo("response", isModel: true)]
        public PurgeFriendshipResponseData Value { get; set; }
    }
}
