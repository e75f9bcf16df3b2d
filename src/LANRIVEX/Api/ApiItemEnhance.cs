/*
 * Sends an "item/enhance" call built from an ItemEnhanceRequest and decodes its reply. The
 * constructor keeps the request object, and Serialize later encodes it with the MsgPackSerializer,
 * so the base item id and the material id list are read at that moment, not at construction.
 * Deserialize decodes the reply into an ItemEnhanceResponse, whose Value reports a flag, the
 * resulting Item and two integer amounts. Callers read it through ApiResponse.
 */
namespace LANRIVEX.Api
{
    public class ApiItemEnhance : ApiBase
    {
        /// <summary>
        /// The request must be supplied up front; the class has no other way to set it.
        /// </summary>
        public ApiItemEnhance(ItemEnhanceRequest request)
        {
            // Stores a reference, not a copy, so edits made to the same object before Serialize
            // runs are what gets sent.
            Request = request;
            Url = "item/enhance";
            IsMsgPack = true;
        }

        /// <summary>
        /// リクエスト
        /// </summary>
        public ItemEnhanceRequest Request { get; private set; }

        /// ********************************
        /// <summary>
        /// リクエストをシリアライズする
        /// 基本的にはApi側で継承して使うのを想定 ( MsgPack、protoBufなど )
        /// </summary>
        /// ********************************
        public override byte[] Serialize()
        {
            // A separate serializer per call, so Serialize and Deserialize share no state.
            var msgPackSerializer = new Belterio.Serialization.MsgPackSerializer();
            // Encodes the whole request object as it stands now. The private setter means only the
            // object's own fields can change after construction.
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
            Response = msgPackSerializer.Deserialize<ItemEnhanceResponse>(bytes);
        }

        /// ********************************
        /// <summary>
        /// 外部からアクセスするのにレスポンスをキャストして渡す
        /// </summary>
        /// ********************************
        public ItemEnhanceResponse ApiResponse { get { return (ItemEnhanceResponse)Response; } }

        /// <summary>
        /// レスポンスからパラメータを取得
        /// </summary>
        protected override void onSetParameter(System.Collections.IDictionary response) { }

    }

    [System.Serializable]
    public class ItemEnhanceRequest
    {
        [Belterio.Serialization.SerializeInfo("base_item_id", false)]
        public ulong BaseItemId { get; set; }

        /// <summary>
        /// Every material id is an unsigned 64-bit value, as is BaseItemId. The list is handed to
        /// the serializer without any null or empty check in this class.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("material_item_ids", false)]
        public System.Collections.Generic.List<ulong> MaterialItemIds { get; set; }
    }

    [System.Serializable]
    public class ItemEnhanceResponseData
    {
        /// <summary>
        /// Decoded as a bool under the name "excellent"; the other three fields arrive in the same
        /// object.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("excellent", false)]
        public bool Excellent { get; set; }

        /// <summary>
        /// The Item comes back already decoded as a nested object.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("item", false)]
        public Item Item { get; set; }

        [Belterio.Serialization.SerializeInfo("cost", false)]
        public int Cost { get; set; }

        /// <summary>
        /// Cost and Gold are both 32-bit signed ints, so each holds values up to 2147483647.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("gold", false)]
        public int Gold { get; set; }
    }

    [System.Serializable]
    public class ItemEnhanceResponse : ApiResponseBase
    {
        /// <summary>
        /// All four fields above are read through Value.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("response", true)]
        public ItemEnhanceResponseData Value { get; set; }
    }
}
