/*
 * Sends a friend code to the "friendship/request" path with MsgPack on. Serialize encodes the
 * RequestFriendshipRequest. Deserialize stores a RequestFriendshipResponse in the inherited
 * Response, and ApiResponse casts it back. The reply data class declares no fields.
 */
using Belterio.Serialization;
using LANRIVEX.Api;
using System.Collections;
using System.Collections.Generic;

// ----------------------------------------------------------------------------
//  フレンド交換
// ----------------------------------------------------------------------------
namespace LANRIVEX.Api
{
    public class ApiRequestFriendship : ApiBase
    {
        public ApiRequestFriendship(RequestFriendshipRequest request)
        {
            this.Request = request;

            this.Url = "friendship/request";
            this.IsMsgPack = true;
        }
        public RequestFriendshipRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            var serializer = new MsgPackSerializer();
            // Only the Request object is encoded, so FriendCode is the whole payload.
            return serializer.Serialize(this.Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            var serializer = new MsgPackSerializer();
            this.Response = serializer.Deserialize<RequestFriendshipResponse>(bytes);
        }

        public RequestFriendshipResponse ApiResponse
        {
            // A null Response yields null, and a Response of another type throws.
            get { return (RequestFriendshipResponse)this.Response; }
        }

        /// <summary>
        /// The body is empty, so the dictionary passed in is not read.
        /// </summary>
        protected override void onSetParameter(IDictionary response)
        {
        }
    }

    [System.Serializable]
    public class RequestFriendshipRequest
    {
        [SerializeInfo("friend_code")]
        public string FriendCode { get; set; }
    }

    /// <summary>
    /// Has no members, so the decoded Value has nothing to read.
    /// </summary>
    [System.Serializable]
    public class RequestFriendshipResponseData
    {
    }

    [System.Serializable]
    public class RequestFriendshipResponse : ApiResponseBase
    {
        [SerializeInfo("response", isModel: true)]
        public RequestFriendshipResponseData Value { get; set; }
    }
}
