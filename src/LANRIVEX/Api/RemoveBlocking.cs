/*
 * Sends a friend code to the "blocking/remove" path with MsgPack on. Serialize encodes the
 * RemoveBlockingRequest. Deserialize stores a RemoveBlockingResponse in the inherited Response,
 * and ApiResponse casts it back. The data class has no fields.
 */
using Belterio.Serialization;
using LANRIVEX.Api;
using System.Collections;
using System.Collections.Generic;

// ----------------------------------------------------------------------------
//  ブロック解除
// ----------------------------------------------------------------------------
namespace LANRIVEX.Api
{
    public class ApiRemoveBlocking : ApiBase
    {
        public ApiRemoveBlocking(RemoveBlockingRequest request)
        {
            this.Request = request;

            this.Url = "blocking/remove";
            this.IsMsgPack = true;
        }
        public RemoveBlockingRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            var serializer = new MsgPackSerializer();
            // Only the Request object, with its single "friend_code" key, is encoded.
            return serializer.Serialize(this.Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            var serializer = new MsgPackSerializer();
            this.Response = serializer.Deserialize<RemoveBlockingResponse>(bytes);
        }

        public RemoveBlockingResponse ApiResponse
        {
            // A null Response yields null, and a Response of any other type throws
            // InvalidCastException.
            get { return (RemoveBlockingResponse)this.Response; }
        }

        /// <summary>
        /// The body is empty, so the dictionary passed in is not read.
        /// </summary>
        protected override void onSetParameter(IDictionary response)
        {
        }
    }

    [System.Serializable]
    public class RemoveBlockingRequest
    {
        [SerializeInfo("friend_code")]
        public string FriendCode { get; set; }
    }

    /// <summary>
    /// Has no members, so the decoded Value holds nothing to read.
    /// </summary>
    [System.Serializable]
    public class RemoveBlockingResponseData
    {
    }

    [System.Serializable]
    public class RemoveBlockingResponse : ApiResponseBase
    {
        [SerializeInfo("response", isModel: true)]
        public RemoveBlockingResponseData Value { get; set; }
    }
}
