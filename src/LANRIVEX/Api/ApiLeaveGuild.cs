/*
 * Represents the "guild/leave" call. No request payload is sent, and Deserialize decodes the reply
 * into a LeaveGuildResponse. Its data class declares no members, so apart from being present,
 * Value offers nothing to read.
 */
namespace LANRIVEX.Api
{
    public class ApiLeaveGuild : ApiBase
    {
        /// <summary>
        /// Takes no request, because the call carries no parameters.
        /// </summary>
        public ApiLeaveGuild()
        {
            Url = "guild/leave";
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
            // Null: there is nothing to serialize for this call.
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
            // A new serializer per call.
            var msgPackSerializer = new Belterio.Serialization.MsgPackSerializer();
            // Replaces Response. A value of another type would make the ApiResponse cast throw
            // InvalidCastException.
            Response = msgPackSerializer.Deserialize<LeaveGuildResponse>(bytes);
        }

        /// ********************************
        /// <summary>
        /// 外部からアクセスするのにレスポンスをキャストして渡す
        /// </summary>
        /// ********************************
        public LeaveGuildResponse ApiResponse { get { return (LeaveGuildResponse)Response; } }

        /// <summary>
        /// レスポンスからパラメータを取得
        /// </summary>
        protected override void onSetParameter(System.Collections.IDictionary response) { }

    }

    /// <summary>
    /// Has no members, so a decoded Value carries no fields.
    /// </summary>
    [System.Serializable]
    public class LeaveGuildResponseData
    {
    }

    [System.Serializable]
    public class LeaveGuildResponse : ApiResponseBase
    {
        /// <summary>
        /// Bound to "response"; it can only be checked for null.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("response", true)]
        public LeaveGuildResponseData Value { get; set; }
    }
}
