/*
 * Sends a "message/receive" call with a list of message ids and decodes the reply. The constructor
 * keeps the request, and Serialize encodes it with the MsgPackSerializer. Deserialize produces a
 * MessageReceiveResponse, whose Value holds a list of MessageReceivedResult objects. ApiResponse
 * returns it typed, by casting the stored Response.
 */
namespace LANRIVEX.Api
{
    public class ApiMessageReceive : ApiBase
    {
        /// <summary>
        /// The request is required at construction and fixed by the private setter.
        /// </summary>
        public ApiMessageReceive(MessageReceiveRequest request)
        {
            // Held by reference, so ids added before Serialize runs are included.
            Request = request;
            Url = "message/receive";
            IsMsgPack = true;
        }

        /// <summary>
        /// リクエスト
        /// </summary>
        public MessageReceiveRequest Request { get; private set; }

        /// ********************************
        /// <summary>
        /// リクエストをシリアライズする
        /// 基本的にはApi側で継承して使うのを想定 ( MsgPack、protoBufなど )
        /// </summary>
        /// ********************************
        public override byte[] Serialize()
        {
            // A new serializer per call.
            var msgPackSerializer = new Belterio.Serialization.MsgPackSerializer();
            // All listed ids go out in one payload, so one call can cover several messages.
            return msgPackSerializer.Serialize(Request);
        }


        /// ********************************
        /// <summary>
        /// リクエストをデシリアライズする
        /// 基本的にはApi側で継承して使うのを想定 ( MsgPack、protoBufなど )
        /// </summary>
        /// ********************************
        public override void Deserialize(byte[] bytes)
        {
            var msgPackSerializer = new Belterio.Serialization.MsgPackSerializer();
            // Replaces Response. A value of another type makes the ApiResponse cast throw
            // InvalidCastException.
            Response = msgPackSerializer.Deserialize<MessageReceiveResponse>(bytes);
        }

        /// ********************************
        /// <summary>
        /// 外部からアクセスするのにレスポンスをキャストして渡す
        /// </summary>
        /// ********************************
        public MessageReceiveResponse ApiResponse { get { return (MessageReceiveResponse)Response; } }

        /// <summary>
        /// レスポンスからパラメータを取得
        /// </summary>
        protected override void onSetParameter(System.Collections.IDictionary response) { }

    }

    [System.Serializable]
    public class MessageReceiveRequest
    {
        /// <summary>
        /// Unsigned 64-bit ids. The list is passed on without any null, empty or duplicate check in
        /// this class.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("message_ids", false)]
        public System.Collections.Generic.List<ulong> MessageIds { get; set; }
    }

    [System.Serializable]
    public class MessageReceiveResponseData
    {
        /// <summary>
        /// The reply uses MessageReceivedResult elements, a different type from the Message objects
        /// returned by the inventory listing.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("messages", false)]
        public System.Collections.Generic.List<MessageReceivedResult> Messages { get; set; }
    }

    [System.Serializable]
    public class MessageReceiveResponse : ApiResponseBase
    {
        /// <summary>
        /// The results are reached as ApiResponse.Value.Messages.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("response", true)]
        public MessageReceiveResponseData Value { get; set; }
    }
}
