/*
 * Sends an "item/release_jewel" call that names an item and a socket, and decodes its reply. The
 * request kept by the constructor is encoded by Serialize with the MsgPackSerializer. Deserialize
 * produces an ItemReleaseJewelResponse, whose Value holds the Item and an integer amount.
 * ApiResponse casts the stored Response so callers get that object typed.
 */
namespace LANRIVEX.Api
{
    public class ApiItemReleaseJewel : ApiBase
    {
        /// <summary>
        /// The request is required up front and cannot be swapped later.
        /// </summary>
        public ApiItemReleaseJewel(ItemReleaseJewelRequest request)
        {
            // Held by reference; ItemId and Socket are read only when Serialize runs.
            Request = request;
            Url = "item/release_jewel";
            IsMsgPack = true;
        }

        /// <summary>
        /// リクエスト
        /// </summary>
        public ItemReleaseJewelRequest Request { get; private set; }

        /// ********************************
        /// <summary>
        /// リクエストをシリアライズする
        /// 基本的にはApi側で継承して使うのを想定 ( MsgPack、protoBufなど )
        /// </summary>
        /// ********************************
        public override byte[] Serialize()
        {
            // A fresh serializer per call keeps each encode independent.
            var msgPackSerializer = new Belterio.Serialization.MsgPackSerializer();
            // Unlike the equip call, no jewel id is sent: only the item id and the socket number.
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
            Response = msgPackSerializer.Deserialize<ItemReleaseJewelResponse>(bytes);
        }

        /// ********************************
        /// <summary>
        /// 外部からアクセスするのにレスポンスをキャストして渡す
        /// </summary>
        /// ********************************
        public ItemReleaseJewelResponse ApiResponse { get { return (ItemReleaseJewelResponse)Response; } }

        /// <summary>
        /// レスポンスからパラメータを取得
        /// </summary>
        protected override void onSetParameter(System.Collections.IDictionary response) { }

    }

    [System.Serializable]
    public class ItemReleaseJewelRequest
    {
        [Belterio.Serialization.SerializeInfo("item_id", false)]
        public ulong ItemId { get; set; }

        /// <summary>
        /// A plain int with no range check in this class, so any socket number, including a
        /// negative one, reaches the serializer.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("socket", false)]
        public int Socket { get; set; }
    }

    [System.Serializable]
    public class ItemReleaseJewelResponseData
    {
        /// <summary>
        /// The Item comes back decoded as a nested object.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("item", false)]
        public Item Item { get; set; }

        /// <summary>
        /// A 32-bit signed int, limited to 2147483647.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("gold", false)]
        public int Gold { get; set; }
    }

    [System.Serializable]
    public class ItemReleaseJewelResponse : ApiResponseBase
    {
        /// <summary>
        /// Item and Gold are read through Value, bound to the name "response".
        /// </summary>
        [Belterio.Serialization.SerializeInfo("response", true)]
        public ItemReleaseJewelResponseData Value { get; set; }
    }

}
