/*
 * Wraps the "inventory/stacked_items" call. No request payload is sent, and the reply is decoded
 * into an InventoryStackedItemsResponse that holds a StackedItem list under Value. ApiResponse
 * casts the stored Response so callers get that typed object after Deserialize has run.
 */
using LANRIVEX;

namespace LANRIVEX.Api
{
    /// <summary>
    /// Has no request property, because the call takes no parameters.
    /// </summary>
    public class ApiInventoryStackedItems : ApiBase
    {
        public ApiInventoryStackedItems()
        {
            Url = "inventory/stacked_items";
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
            // Null: nothing is serialized for this request.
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
            // Built fresh on each call, so no decoder state survives between responses.
            var msgPackSerializer = new Belterio.Serialization.MsgPackSerializer();
            // Each call replaces Response, so only the most recent stacked item list is kept. A
            // null Response makes ApiResponse return null rather than throw.
            Response = msgPackSerializer.Deserialize<InventoryStackedItemsResponse>(bytes);
        }

        /// ********************************
        /// <summary>
        /// 外部からアクセスするのにレスポンスをキャストして渡す
        /// </summary>
        /// ********************************
        public InventoryStackedItemsResponse ApiResponse { get { return (InventoryStackedItemsResponse)Response; } }

        /// <summary>
        /// レスポンスからパラメータを取得
        /// </summary>
        protected override void onSetParameter(System.Collections.IDictionary response) { }

    }

    [System.Serializable]
    public class InventoryStackedItemsResponseData
    {
        /// <summary>
        /// Binds the list to the name "stacked_items"; each element is decoded as a StackedItem.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("stacked_items", false)]
        public System.Collections.Generic.List<StackedItem> StackedItems { get; set; }
    }

    [System.Serializable]
    public class InventoryStackedItemsResponse : ApiResponseBase
    {
        /// <summary>
        /// Callers reach the list as ApiResponse.Value.StackedItems.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("response", true)]
        public InventoryStackedItemsResponseData Value { get; set; }
    }
}
