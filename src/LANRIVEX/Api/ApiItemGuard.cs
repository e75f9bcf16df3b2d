/*
 * Sends an "item/guard" call that sets a true or false flag on one item, and decodes its reply.
 * The constructor stores the request, and Serialize encodes it with the MsgPackSerializer.
 * Deserialize produces an ItemGuardResponse, but its data class declares no members, so Value
 * exposes no fields. ApiResponse gives access to the typed response object.
 */
namespace LANRIVEX.Api
{
    public class ApiItemGuard : ApiBase
    {
        /// <summary>
        /// The request is fixed for the lifetime of this instance.
        /// </summary>
        public ApiItemGuard(ItemGuardRequest request)
        {
            // Stored by reference, so Guarded is read when Serialize runs, not here.
            Request = request;
            Url = "item/guard";
            IsMsgPack = true;
        }

        /// <summary>
        /// リクエスト
        /// </summary>
        public ItemGuardRequest Request { get; private set; }

        /// ********************************
        /// <summary>
        /// リクエストをシリアライズする
        /// 基本的にはApi側で継承して使うのを想定 ( MsgPack、protoBufなど )
        /// </summary>
        /// ********************************
        public override byte[] Serialize()
        {
            // Each call builds a new serializer.
            var msgPackSerializer = new Belterio.Serialization.MsgPackSerializer();
            // Sends both the item id and the flag, so the same class can set the flag to true or
            // to false.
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
            // Replaces Response. A null Response makes ApiResponse return null, and a value of
            // another type makes the cast throw InvalidCastException.
            Response = msgPackSerializer.Deserialize<ItemGuardResponse>(bytes);
        }

        /// ********************************
        /// <summary>
        /// 外部からアクセスするのにレスポンスをキャストして渡す
        /// </summary>
        /// ********************************
        public ItemGuardResponse ApiResponse { get { return (ItemGuardResponse)Response; } }

        /// <summary>
        /// レスポンスからパラメータを取得
        /// </summary>
        protected override void onSetParameter(System.Collections.IDictionary response) { }

    }

    [System.Serializable]
    public class ItemGuardRequest
    {
        [Belterio.Serialization.SerializeInfo("item_id", false)]
        public ulong ItemId { get; set; }

        /// <summary>
        /// Serialized as a bool, so the value is an explicit true or false rather than a toggle.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("guarded", false)]
        public bool Guarded { get; set; }
    }

    /// <summary>
    /// Has no members, so even a decoded Value gives callers no reply fields to read.
    /// </summary>
    [System.Serializable]
    public class ItemGuardResponseData
    {
    }

    [System.Serializable]
    public class ItemGuardResponse : ApiResponseBase
    {
        /// <summary>
        /// Bound to "response"; it can be checked for null, but it carries no data.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("response", true)]
        public ItemGuardResponseData Value { get; set; }
    }
}
