/*
 * Sends a list of friend codes to the "friendship/reject" path with MsgPack on. Serialize encodes
 * the RejectFriendshipRequest. Deserialize stores a RejectFriendshipResponse in the inherited
 * Response, and ApiResponse casts it back. The data class is empty, so the reply carries no
 * readable fields.
 */
using Belterio.Serialization;
using LANRIVEX.Api;
using System;
using System.Collections;
using System.Collections.Generic;

namespace LANRIVEX.Api
{
    public class ApiRejectFriendship : ApiBase
    {
        public ApiRejectFriendship(RejectFriendshipRequest request)
        {
            this.Request = request;

            this.Url = "friendship/reject";
            this.IsMsgPack = true;
        }
        public RejectFriendshipRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            var serializer = new MsgPackSerializer();
            // The request's only serialized key is "friend_codes", holding a list of strings.
            return serializer.Serialize(this.Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            var serializer = new MsgPackSerializer();
            this.Response = serializer.Deserialize<RejectFriendshipResponse>(bytes);
        }

        public RejectFriendshipResponse ApiResponse
        {
            // A null Response yields null; a Response of another type throws.
            get { return (RejectFriendshipResponse)this.Response; }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }

    [System.Serializable]
    public class RejectFriendshipRequest
    {
        /// <summary>
        /// A list, unlike the single friend_code the other friendship requests send.
        /// </summary>
        [SerializeInfo("friend_codes")]
        public List<string> FriendCodes { get; set; }
    }

    /// <summary>
    /// Declares no properties, so the decoded Value has nothing to read.
    /// </summary>
    [System.Serializable]
    public class RejectFriendshipResponseData
    {
    }

    [System.Serializable]
    public class RejectFriendshipResponse : ApiResponseBase
    {
        [SerializeInfo("response", isModel: true)]
        public RejectFriendshipResponseData Value { get; set; }
    }
}
