/*
 * Sends an "item/equip_jewel" call carrying an item id, a jewel id and a socket number, then
 * decodes the reply. The constructor stores the request, and Serialize encodes it later with the
 * MsgPackSerializer. Deserialize then turns the reply into an ItemEquipJewelResponse, whose Value
 * holds a single Item. ApiResponse exposes that object typed, by casting the stored Response.
 */
namespace LANRIVEX.Api
{
    public class ApiItemEquipJewel : ApiBase
    {
        /// <summary>
        /// The request is fixed at construction; there is no public way to replace it.
        /// </summary>
        public ApiItemEquipJewel(ItemEquipJewelRequest request)
        {
            // Keeps the caller's object by reference, so its fields are read only when Serialize
            // runs.
            Request = request;
            Url = "item/equip_jewel";
            IsMsgPack = true;
        }

        /// <summary>
        /// リクエスト
        /// </summary>
        public ItemEquipJewelRequest Request { get; private set; }

        /// ********************************
        /// <summary>
        /// リクエストをシリアライズする
        /// 基本的にはApi側で継承して使うのを想定 ( MsgPack、protoBufなど )
        /// </summary>
        /// ********************************
        public override byte[] Serialize()
        {
            // A new serializer on each call keeps encoding independent of decoding.
            var msgPackSerializer = new Belterio.Serialization.MsgPackSerializer();
            // Encodes all three request fields together in a single call.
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
            // Replaces Response. If Response is null, ApiResponse returns null; a value of another
            // type makes the cast throw InvalidCastException.
            Response = msgPackSerializer.Deserialize<ItemEquipJewelResponse>(bytes);
        }

        /// ********************************
        /// <summary>
        /// 外部からアクセスするのにレスポンスをキャストして渡す
        /// </summary>
        /// ********************************
        public ItemEquipJewelResponse ApiResponse { get { return (ItemEquipJewelResponse)Response; } }

        /// <summary>
        /// レスポンスからパラメータを取得
        /// </summary>
        protected override void onSetParameter(System.Collections.IDictionary response) { }

    }

    [System.Serializable]
    public class ItemEquipJewelRequest
    {
        /// <summary>
        /// ItemId and JewelId are both unsigned 64-bit ids.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("item_id", false)]
        public ulong ItemId { get; set; }

        [Belterio.Serialization.SerializeInfo("jewel_id", false)]
        public ulong JewelId { get; set; }

        /// <summary>
        /// Socket is a plain int and this class does not check its range, so any value, including a
        /// negative one, is passed to the serializer.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("socket", false)]
        public int Socket { get; set; }
    }

    [System.Serializable]
    public class ItemEquipJewelResponseData
    {
        /// <summary>
        /// The reply carries the whole Item, decoded as a nested object, rather than just a status.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("item", false)]
        public Item Item { get; set; }
    }

    [System.Serializable]
    public class ItemEquipJewelResponse : ApiResponseBase
    {
        /// <summary>
        /// Callers reach the item as ApiResponse.Value.Item.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("response", true)]
        public ItemEquipJewelResponseData Value { get; set; }
    }
}
