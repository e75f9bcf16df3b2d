/*
 * Represents a call to "inventory/messages" and its reply type. No request payload is sent.
 * Deserialize decodes the reply into an InventoryMessagesResponse, whose Value wraps a list of
 * Message objects. ApiResponse gives callers that object typed by casting the Response stored
 * during Deserialize.
 */
namespace LANRIVEX.Api
{
    /// <summary>
    /// Takes no request object, so every instance sends the same call.
    /// </summary>
    public class ApiInventoryMessages : ApiBase
    {
        public ApiInventoryMessages()
        {
            Url = "inventory/messages";
            IsMsgPack = true;
        }

        /// ********************************
        /// <summary>
        /// リクエストをシリアライズする
        /// 基本的にはApi側で継承して使うのを想定 ( MsgPack、protoBufなど )
        /// </summary>
        /// ********************************
        public override byte[] Serialize()
        {
            // Null signals that there is no request payload to serialize for this endpoint.
            return null;
        }


        /// ********************************
        /// <summary>
        /// リクエストをデシリアライズする
        /// 基本的にはApi側で継承して使うのを想定 ( MsgPack、protoBufなど )
        /// </summary>
        /// ********************************
        public override void Deserialize(byte[] bytes)
        {
            // Each call makes its own serializer instance, so repeated calls share no decoder
            // state.
            var msgPackSerializer = new Belterio.Serialization.MsgPackSerializer();
            // Replaces any earlier Response rather than merging with it, so a second Deserialize
            // discards the first list. A Response of another type would make the ApiResponse cast
            // throw InvalidCastException.
            Response = msgPackSerializer.Deserialize<InventoryMessagesResponse>(bytes);
        }

        /// ********************************
        /// <summary>
        /// 外部からアクセスするのにレスポンスをキャストして渡す
        /// </summary>
        /// ********************************
        public InventoryMessagesResponse ApiResponse { get { return (InventoryMessagesResponse)Response; } }

        /// <summary>
        /// レスポンスからパラメータを取得
        /// </summary>
        protected override void onSetParameter(System.Collections.IDictionary response) { }

    }

    [System.Serializable]
    public class InventoryMessagesResponseData
    {
        /// <summary>
        /// Binds the list to the name "messages"; each element is decoded as a Message by the same
        /// serializer.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("messages", false)]
        public System.Collections.Generic.List<Message> Messages { get; set; }
    }

    [System.Serializable]
    public class InventoryMessagesResponse : ApiResponseBase
    {
        /// <summary>
        /// Bound to "response"; the message list is reached through Value.Messages.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("response", true)]
        public InventoryMessagesResponseData Value { get; set; }
    }
}
