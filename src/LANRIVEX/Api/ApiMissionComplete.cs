/*
 * Sends a "mission/complete" call carrying one integer condition type and decodes the reply. The
 * constructor keeps the request, and Serialize encodes it with the MsgPackSerializer. Deserialize
 * produces a MissionCompleteResponse, whose data class declares no members, so Value exposes no
 * fields.
 */
namespace LANRIVEX.Api
{
    public class ApiMissionComplete : ApiBase
    {
        /// <summary>
        /// The request is required up front; Request cannot be reassigned.
        /// </summary>
        public ApiMissionComplete(MissionCompleteRequest request)
        {
            // Stored by reference, so ConditionType is read when Serialize runs.
            Request = request;
            Url = "mission/complete";
            IsMsgPack = true;
        }

        /// <summary>
        /// リクエスト
        /// </summary>
        public MissionCompleteRequest Request { get; private set; }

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
            // The single int is the whole payload.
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
            Response = msgPackSerializer.Deserialize<MissionCompleteResponse>(bytes);
        }

        /// ********************************
        /// <summary>
        /// 外部からアクセスするのにレスポンスをキャストして渡す
        /// </summary>
        /// ********************************
        public MissionCompleteResponse ApiResponse { get { return (MissionCompleteResponse)Response; } }

        /// <summary>
        /// レスポンスからパラメータを取得
        /// </summary>
        protected override void onSetParameter(System.Collections.IDictionary response) { }

    }

    [System.Serializable]
    public class MissionCompleteRequest
    {
        /// <summary>
        /// A 32-bit signed int with no range check in this class, so any value reaches the
        /// serializer.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("condition_type", false)]
        public int ConditionType { get; set; }
    }

    /// <summary>
    /// Has no members, so a decoded Value carries nothing to read.
    /// </summary>
    [System.Serializable]
    public class MissionCompleteResponseData
    {
    }

    [System.Serializable]
    public class MissionCompleteResponse : ApiResponseBase
    {
        /// <summary>
        /// Bound to "response"; it can only be checked for null.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("response", true)]
        public MissionCompleteResponseData Value { get; set; }
    }
}
