/*
 * Represents one call to the "inventory/jewels" endpoint and the shape of its reply.
 * ApiInventoryJewels sends no request payload. Its Deserialize turns the returned bytes into an
 * InventoryJewelsResponse, whose Value wraps the list of Jewel objects. Callers read that result
 * typed through ApiResponse, which only casts whatever Deserialize stored in Response.
 */
namespace LANRIVEX.Api
{
    /// <summary>
    /// Carries no request object, because the endpoint is called without parameters.
    /// </summary>
    public class ApiInventoryJewels : ApiBase
    {
        public ApiInventoryJewels()
        {
            // Relative path only; how it is combined with a host is up to ApiBase.
            Url = "inventory/jewels";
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
            // Returning null tells the caller that there is nothing to serialize for this request.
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
            // A new serializer is built on every call, so no decoder state is carried between
            // calls.
            var msgPackSerializer = new Belterio.Serialization.MsgPackSerializer();
            // Overwrites Response. ApiResponse casts this value back: a null Response gives null,
            // and a value of another type makes the cast throw InvalidCastException.
            Response = msgPackSerializer.Deserialize<InventoryJewelsResponse>(bytes);
        }

        /// ********************************
        /// <summary>
        /// 外部からアクセスするのにレスポンスをキャストして渡す
        /// </summary>
        /// ********************************
        public InventoryJewelsResponse ApiResponse { get { return (InventoryJewelsResponse)Response; } }

        /// <summary>
        /// レスポンスからパラメータを取得
        /// </summary>
        protected override void onSetParameter(System.Collections.IDictionary response) { }

    }

    [System.Serializable]
    public class InventoryJewelsResponseData
    {
        /// <summary>
        /// Ties the jewel list to the name "jewels" inside the decoded response data.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("jewels", false)]
        public System.Collections.Generic.List<Jewel> Jewels { get; set; }
    }

    [System.Serializable]
    public class InventoryJewelsResponse : ApiResponseBase
    {
        /// <summary>
        /// Value is bound to the name "response", so the jewel list sits one level down, inside
        /// this object.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("response", true)]
        public InventoryJewelsResponseData Value { get; set; }
    }
}
