/*
 * Sends an "item/sell" call with a list of item ids and decodes the reply. The constructor keeps
 * the request, and Serialize encodes it with the MsgPackSerializer. Deserialize turns the reply
 * into an ItemSellResponse, whose Value holds one integer amount. ApiResponse returns it typed, by
 * casting the stored Response.
 */
namespace LANRIVEX.Api
{
    public class ApiItemSell : ApiBase
    {
        /// <summary>
        /// The request is fixed at construction; Request has a private setter.
        /// </summary>
        public ApiItemSell(ItemSellRequest request)
        {
            // Stored by reference, so items added to the list before Serialize runs are included
            // in what is sent.
            Request = request;
            Url = "item/sell";
            IsMsgPack = true;
        }

        /// <summary>
        /// リクエスト
        /// </summary>
        public ItemSellRequest Request { get; private set; }

        /// ********************************
        /// <summary>
        /// リクエストをシリアライズする
        /// 基本的にはApi側で継承して使うのを想定 ( MsgPack、protoBufなど )
        /// </summary>
        /// ********************************
        public override byte[] Serialize()
        {
            // A new serializer for each call.
            var msgPackSerializer = new Belterio.Serialization.MsgPackSerializer();
            // Encodes the whole id list in one payload, so a single call covers every item listed.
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
            // Replaces Response. A null Response makes ApiResponse return null.
            Response = msgPackSerializer.Deserialize<ItemSellResponse>(bytes);
        }

        /// ********************************
        /// <summary>
        /// 外部からアクセスするのにレスポンスをキャストして渡す
        /// </summary>
        /// ********************************
        public ItemSellResponse ApiResponse { get { return (ItemSellResponse)Response; } }

        /// <summary>
        /// レスポンスからパラメータを取得
        /// </summary>
        protected override void onSetParameter(System.Collections.IDictionary response) { }

    }

    [System.Serializable]
    public class ItemSellRequest
    {
        /// <summary>
        /// Unsigned 64-bit ids. The list goes to the serializer without any null, empty or
        /// duplicate check in this class.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("item_ids", false)]
        public System.Collections.Generic.List<ulong> ItemIds { get; set; }
    }

    [System.Serializable]
    public class ItemSellResponseData
    {
        /// <summary>
        /// A single 32-bit signed int for the whole call, not a value per item.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("gold", false)]
        public int Gold { get; set; }
    }

    [System.Serializable]
    public class ItemSellResponse : ApiResponseBase
    {
        /// <summary>
        /// Gold is read as ApiResponse.Value.Gold.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("response", true)]
        public ItemSellResponseData Value { get; set; }
    }
}
