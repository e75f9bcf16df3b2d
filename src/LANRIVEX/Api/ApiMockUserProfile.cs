/*
 * Sends a "mock/user/profile" call carrying one login code string, then decodes the reply into a
 * MockUserProfileResponse. The constructor stores the request, and Serialize encodes it with the
 * MsgPackSerializer. ApiResponse casts the Response stored by Deserialize so callers get that
 * object typed.
 */
namespace LANRIVEX.Api
{
    public class ApiMockUserProfile : ApiBase
    {
        /// <summary>
        /// The request must be supplied at construction and cannot be replaced later.
        /// </summary>
        public ApiMockUserProfile(MockUserProfileRequest request)
        {
            // Stored by reference, so LoginCode is read when Serialize runs.
            Request = request;
            Url = "mock/user/profile";
            IsMsgPack = true;
        }

        /// <summary>
        /// リクエスト
        /// </summary>
        public MockUserProfileRequest Request { get; private set; }

        /// ********************************
        /// <summary>
        /// リクエストをシリアライズする
        /// 基本的にはApi側で継承して使うのを想定 ( MsgPack、protoBufなど )
        /// </summary>
        /// ********************************
        public override byte[] Serialize()
        {
            // A new serializer per call.
            var msgPackSerializer = new Belterio.Serialization.MsgPackSerializer();
            // The login code string is the whole payload.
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
            // Replaces Response. A null Response makes ApiResponse return null; a value of another
            // type makes the cast throw InvalidCastException.
            Response = msgPackSerializer.Deserialize<MockUserProfileResponse>(bytes);
        }

        /// ********************************
        /// <summary>
        /// 外部からアクセスするのにレスポンスをキャストして渡す
        /// </summary>
        /// ********************************
        public MockUserProfileResponse ApiResponse { get { return (MockUserProfileResponse)Response; } }

        /// <summary>
        /// レスポンスからパラメータを取得
        /// </summary>
        protected override void onSetParameter(System.Collections.IDictionary response) { }

    }

    [System.Serializable]
    public class MockUserProfileRequest
    {
        /// <summary>
        /// A plain string with no check in this class, so a null or empty value is passed to the
        /// serializer unchanged.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("login_code", false)]
        public string LoginCode { get; set; }
    }
}
