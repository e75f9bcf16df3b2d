/*
 * Sends a "jewel/enhance" call for one jewel and decodes the reply. The request kept by the
 * constructor is encoded by Serialize with the MsgPackSerializer. Deserialize produces a
 * JewelEnhanceResponse, whose Value carries a bool result and two integer amounts. ApiResponse
 * exposes it typed, by casting the stored Response.
 */
namespace LANRIVEX.Api
{
    public class ApiJewelEnhance : ApiBase
    {
        /// <summary>
        /// The request is required at construction and cannot be reassigned.
        /// </summary>
        public ApiJewelEnhance(JewelEnhanceRequest request)
        {
            // Held by reference, so JewelId is read at Serialize time.
            Request = request;
            Url = "jewel/enhance";
            IsMsgPack = true;
        }

        /// <summary>
        /// リクエスト
        /// </summary>
        public JewelEnhanceRequest Request { get; private set; }

        /// ********************************
        /// <summary>
        /// リクエストをシリアライズする
        /// 基本的にはApi側で継承して使うのを想定 ( MsgPack、protoBufなど )
        /// </summary>
        /// ********************************
        public override byte[] Serialize()
        {
            // Each call makes its own serializer.
            var msgPackSerializer = new Belterio.Serialization.MsgPackSerializer();
            // The jewel id is the whole payload.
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
            // Overwrites Response. A value of another type there would make the ApiResponse cast
            // throw InvalidCastException.
            Response = msgPackSerializer.Deserialize<JewelEnhanceResponse>(bytes);
        }

        /// ********************************
        /// <summary>
        /// 外部からアクセスするのにレスポンスをキャストして渡す
        /// </summary>
        /// ********************************
        public JewelEnhanceResponse ApiResponse { get { return (JewelEnhanceResponse)Response; } }

        /// <summary>
        /// レスポンスからパラメータを取得
        /// </summary>
        protected override void onSetParameter(System.Collections.IDictionary response) { }

    }

    [System.Serializable]
    public class JewelEnhanceRequest
    {
        /// <summary>
        /// An unsigned 64-bit id, passed through without any check.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("jewel_id", false)]
        public ulong JewelId { get; set; }
    }

    [System.Serializable]
    public class JewelEnhanceResponseData
    {
        /// <summary>
        /// Decoded as a bool, so callers get only true or false, with no further detail.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("result", false)]
        public bool Result { get; set; }

        /// <summary>
        /// Cost and Gold are 32-bit signed ints, each limited to 2147483647.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("cost", false)]
        public int Cost { get; set; }

        [Belterio.Serialization.SerializeInfo("gold", false)]
        public int Gold { get; set; }
    }

    [System.Serializable]
    public class JewelEnhanceResponse : ApiResponseBase
    {
        /// <summary>
        /// The three fields above are read through Value, bound to the name "response".
        /// </summary>
        [Belterio.Serialization.SerializeInfo("response", true)]
        public JewelEnhanceResponseData Value { get; set; }
    }
}
