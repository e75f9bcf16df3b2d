/*
 * Models the "inventory/released_item_limits" call and its result. No request payload is sent.
 * Deserialize turns the reply bytes into an InventoryReleasedItemLimitsResponse, whose Value
 * carries a Stones object and an integer count. ApiResponse hands that object back to callers
 * typed, by casting the stored Response.
 */
namespace LANRIVEX.Api
{
    /// <summary>
    /// Takes no request object; the endpoint path alone identifies the call.
    /// </summary>
    public class ApiInventoryReleasedItemLimits : ApiBase
    {
        public ApiInventoryReleasedItemLimits()
        {
            Url = "inventory/released_item_limits";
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
            // Null means this request has no serialized payload.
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
            // A new serializer per call keeps separate calls independent of one another.
            var msgPackSerializer = new Belterio.Serialization.MsgPackSerializer();
            // Overwrites Response with the decoded object. If Response later holds a value of
            // another type, the ApiResponse cast throws InvalidCastException.
            Response = msgPackSerializer.Deserialize<InventoryReleasedItemLimitsResponse>(bytes);
        }

        /// ********************************
        /// <summary>
        /// 外部からアクセスするのにレスポンスをキャストして渡す
        /// </summary>
        /// ********************************
        public InventoryReleasedItemLimitsResponse ApiResponse { get { return (InventoryReleasedItemLimitsResponse)Response; } }

        /// <summary>
        /// レスポンスからパラメータを取得
        /// </summary>
        protected override void onSetParameter(System.Collections.IDictionary response) { }

    }

    [System.Serializable]
    public class InventoryReleasedItemLimitsResponseData
    {
        /// <summary>
        /// A nested Stones object is decoded in the same pass as the count below it.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("stones", false)]
        public Stones Stones { get; set; }

        /// <summary>
        /// Stored as a 32-bit signed int, so it can only hold values from -2147483648 to
        /// 2147483647.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("item_limit_count", false)]
        public int ItemLimitCount { get; set; }
    }

    [System.Serializable]
    public class InventoryReleasedItemLimitsResponse : ApiResponseBase
    {
        /// <summary>
        /// The two fields above are read through Value, which is bound to the name "response".
        /// </summary>
        [Belterio.Serialization.SerializeInfo("response", true)]
        public InventoryReleasedItemLimitsResponseData Value { get; set; }
    }
}
