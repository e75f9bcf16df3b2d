/*
 * Sends a "mission/view" call with a list of integer mission ids and decodes the reply. The
 * constructor keeps the request, and Serialize encodes it with the MsgPackSerializer. Deserialize
 * produces a MissionViewResponse, whose data class declares no members, so Value carries no fields
 * to read.
 */
namespace LANRIVEX.Api
{
    public class ApiMissionView : ApiBase
    {
        /// <summary>
        /// The request is fixed at construction.
        /// </summary>
        public ApiMissionView(MissionViewRequest request)
        {
            // Held by reference, so ids added to the list before Serialize runs are sent.
            Request = request;
            Url = "mission/view";
            IsMsgPack = true;
        }

        /// <summary>
        /// リクエスト
        /// </summary>
        public MissionViewRequest Request { get; private set; }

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
            // All listed ids go out together in one payload.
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
            // Replaces Response. A value of another type makes the ApiResponse cast throw
            // InvalidCastException.
            Response = msgPackSerializer.Deserialize<MissionViewResponse>(bytes);
        }

        /// ********************************
        /// <summary>
        /// 外部からアクセスするのにレスポンスをキャストして渡す
        /// </summary>
        /// ********************************
        public MissionViewResponse ApiResponse { get { return (MissionViewResponse)Response; } }

        /// <summary>
        /// レスポンスからパラメータを取得
        /// </summary>
        protected override void onSetParameter(System.Collections.IDictionary response) { }

    }

    [System.Serializable]
    public class MissionViewRequest
    {
        /// <summary>
        /// 32-bit signed ints, passed on with no null, empty or duplicate check in this class.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("mission_ids", false)]
        public System.Collections.Generic.List<int> MissionIds { get; set; }
    }

    /// <summary>
    /// Has no members, so a decoded Value carries no data.
    /// </summary>
    [System.Serializable]
    public class MissionViewResponseData
    {
    }

    [System.Serializable]
    public class MissionViewResponse : ApiResponseBase
    {
        [Belterio.Serialization.SerializeInfo("response", true)]
        public MissionViewResponseData Value { get; set; }
    }
}
