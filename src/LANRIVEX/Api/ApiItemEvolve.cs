/*
 * Sends an "item/evolve" call for a single item and decodes its reply. The request object is kept
 * by the constructor and encoded by Serialize with the MsgPackSerializer. Deserialize decodes the
 * reply into an ItemEvolveResponse, whose Value carries two integer amounts. ApiResponse returns
 * that object typed, by casting the Response stored during decoding.
 */
namespace LANRIVEX.Api
{
    public class ApiItemEvolve : ApiBase
    {
        /// <summary>
        /// Needs the request at construction; Request cannot be reassigned afterwards.
        /// </summary>
        public ApiItemEvolve(ItemEvolveRequest request)
        {
            // Held by reference, so a change to ItemId before Serialize runs changes what is sent.
            Request = request;
            Url = "item/evolve";
            IsMsgPack = true;
        }

        /// <summary>
        /// リクエスト
        /// </summary>
        public ItemEvolveRequest Request { get; private set; }

        /// ********************************
        /// <summary>
        /// リクエストをシリアライズする
        /// 基本的にはApi側で継承して使うのを想定 ( MsgPack、protoBufなど )
        /// </summary>
        /// ********************************
        public override byte[] Serialize()
        {
            // A separate serializer instance per call, so calls share no state.
            var msgPackSerializer = new Belterio.Serialization.MsgPackSerializer();
            // The single item id is the whole payload.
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
            // Each decode replaces Response. A mismatched type there would make the ApiResponse
            // cast throw InvalidCastException.
            Response = msgPackSerializer.Deserialize<ItemEvolveResponse>(bytes);
        }

        /// ********************************
        /// <summary>
        /// 外部からアクセスするのにレスポンスをキャストして渡す
        /// </summary>
        /// ********************************
        public ItemEvolveResponse ApiResponse { get { return (ItemEvolveResponse)Response; } }

        /// <summary>
        /// レスポンスからパラメータを取得
        /// </summary>
        protected override void onSetParameter(System.Collections.IDictionary response) { }

    }

    [System.Serializable]
    public class ItemEvolveRequest
    {
        /// <summary>
        /// An unsigned 64-bit id; this class accepts any value, including 0, without checking it.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("item_id", false)]
        public ulong ItemId { get; set; }
    }

    [System.Serializable]
    public class ItemEvolveResponseData
    {
        /// <summary>
        /// Cost and Gold are 32-bit signed ints, each limited to 2147483647.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("cost", false)]
        public int Cost { get; set; }

        [Belterio.Serialization.SerializeInfo("gold", false)]
        public int Gold { get; set; }
    }

    [System.Serializable]
    public class ItemEvolveResponse : ApiResponseBase
    {
        /// <summary>
        /// Both amounts are read through Value, which is bound to the name "response".
        /// </summary>
        [Belterio.Serialization.SerializeInfo("response", true)]
        public ItemEvolveResponseData Value { get; set; }
    }
}
