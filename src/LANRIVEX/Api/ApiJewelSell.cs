/*
 * Sends a "jewel/sell" call with a list of jewel ids and decodes the reply. The constructor stores
 * the request, and Serialize encodes it with the MsgPackSerializer. Deserialize produces a
 * JewelSellResponse, whose Value holds one integer amount. ApiResponse hands that object back
 * typed, by casting the stored Response.
 */
namespace LANRIVEX.Api
{
    public class ApiJewelSell : ApiBase
    {
        /// <summary>
        /// The request is fixed at construction through the private setter.
        /// </summary>
        public ApiJewelSell(JewelSellRequest request)
        {
            // Stored by reference, so the list contents at Serialize time are what gets sent.
            Request = request;
            Url = "jewel/sell";
            IsMsgPack = true;
        }

        /// <summary>
        /// リクエスト
        /// </summary>
        public JewelSellRequest Request { get; private set; }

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
            // All listed jewel ids go out in a single payload.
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
            // Replaces Response. A null Response makes ApiResponse return null; a value of another
            // type makes the cast throw InvalidCastException.
            Response = msgPackSerializer.Deserialize<JewelSellResponse>(bytes);
        }

        /// ********************************
        /// <summary>
        /// 外部からアクセスするのにレスポンスをキャストして渡す
        /// </summary>
        /// ********************************
        public JewelSellResponse ApiResponse { get { return (JewelSellResponse)Response; } }

        /// <summary>
        /// レスポンスからパラメータを取得
        /// </summary>
        protected override void onSetParameter(System.Collections.IDictionary response) { }

    }

    [System.Serializable]
    public class JewelSellRequest
    {
        /// <summary>
        /// Unsigned 64-bit ids. No null, empty or duplicate check happens in this class before
        /// serialization.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("jewel_ids", false)]
        public System.Collections.Generic.List<ulong> JewelIds { get; set; }
    }

    [System.Serializable]
    public class JewelSellResponseData
    {
        /// <summary>
        /// One 32-bit signed amount for the whole call, not a value per jewel.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("gold", false)]
        public int Gold { get; set; }
    }

    [System.Serializable]
    public class JewelSellResponse : ApiResponseBase
    {
        /// <summary>
        /// Read as ApiResponse.Value.Gold.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("response", true)]
        public JewelSellResponseData Value { get; set; }
    }
}
