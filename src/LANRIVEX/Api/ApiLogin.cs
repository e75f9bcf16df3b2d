/*
 * Represents the "login" call, which sends no request payload and decodes a reply rich in session
 * data. Deserialize turns the bytes into a LoginResponse. Its Value bundles five strings, two
 * nested objects for activity already in progress, and a ResponseCache, all decoded in one pass.
 * Callers read them through ApiResponse, which casts the stored Response.
 */
namespace LANRIVEX.Api
{
    public class ApiLogin : ApiBase
    {
        /// <summary>
        /// Takes no request object, so nothing about the caller is sent in the body.
        /// </summary>
        public ApiLogin()
        {
            Url = "login";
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
            // Null: this call has no serialized payload.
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
            // Replaces Response. A null Response makes ApiResponse return null; a value of another
            // type makes the cast throw InvalidCastException.
            Response = msgPackSerializer.Deserialize<LoginResponse>(bytes);
        }

        /// ********************************
        /// <summary>
        /// 外部からアクセスするのにレスポンスをキャストして渡す
        /// </summary>
        /// ********************************
        public LoginResponse ApiResponse { get { return (LoginResponse)Response; } }

        /// <summary>
        /// レスポンスからパラメータを取得
        /// </summary>
        protected override void onSetParameter(System.Collections.IDictionary response) { }

    }

    [System.Serializable]
    public class LoginResponseData
    {
        /// <summary>
        /// This string and the four after it are stored exactly as the serializer produces them;
        /// this class neither checks nor transforms them.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("hashkey", false)]
        public string Hashkey { get; set; }

        [Belterio.Serialization.SerializeInfo("confirmation_code", false)]
        public string ConfirmationCode { get; set; }

        [Belterio.Serialization.SerializeInfo("login_code", false)]
        public string LoginCode { get; set; }

        [Belterio.Serialization.SerializeInfo("friend_code", false)]
        public string FriendCode { get; set; }

        [Belterio.Serialization.SerializeInfo("password", false)]
        public string Password { get; set; }

        /// <summary>
        /// Arrives already decoded as a BattleStartBoss.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("battle_in_progress", false)]
        public BattleStartBoss BattleInProgress { get; set; }

        /// <summary>
        /// A nested QueueInfo, decoded under the name "arena_in_progress".
        /// </summary>
        [Belterio.Serialization.SerializeInfo("arena_in_progress", false)]
        public QueueInfo ArenaInProgress { get; set; }

        /// <summary>
        /// A nested ResponseCache, decoded in the same pass as the login fields.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("response_cache", false)]
        public ResponseCache ResponseCache { get; set; }
    }

    [System.Serializable]
    public class LoginResponse : ApiResponseBase
    {
        /// <summary>
        /// Every field above is read through Value, bound to the name "response".
        /// </summary>
        [Belterio.Serialization.SerializeInfo("response", true)]
        public LoginResponseData Value { get; set; }
    }
}
