/*
 * Sends a "mission/list" call filtered by a list of integer mission types and decodes the reply.
 * The constructor stores the request, and Serialize encodes it with the MsgPackSerializer.
 * Deserialize turns the reply into a MissionListResponse, whose Value holds a list of
 * ActiveMasterMission objects. ApiResponse casts the stored Response to give callers that object
 * typed.
 */
namespace LANRIVEX.Api
{
    public class ApiMissionList : ApiBase
    {
        /// <summary>
        /// The request is fixed at construction.
        /// </summary>
        public ApiMissionList(MissionListRequest request)
        {
            // Held by reference, so the type list as it stands at Serialize time is what gets
            // sent.
            Request = request;
            Url = "mission/list";
            IsMsgPack = true;
        }

        /// <summary>
        /// リクエスト
        /// </summary>
        public MissionListRequest Request { get; private set; }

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
            // The whole type list is encoded in one payload.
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
            Response = msgPackSerializer.Deserialize<MissionListResponse>(bytes);
        }

        /// ********************************
        /// <summary>
        /// 外部からアクセスするのにレスポンスをキャストして渡す
        /// </summary>
        /// ********************************
        public MissionListResponse ApiResponse { get { return (MissionListResponse)Response; } }

        /// <summary>
        /// レスポンスからパラメータを取得
        /// </summary>
        protected override void onSetParameter(System.Collections.IDictionary response) { }

    }

    [System.Serializable]
    public class MissionListRequest
    {
        /// <summary>
        /// 32-bit signed ints. The list is handed to the serializer with no null, empty or
        /// duplicate check in this class.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("mission_types", false)]
        public System.Collections.Generic.List<int> MissionTypes { get; set; }
    }

    [System.Serializable]
    public class MissionListResponseData
    {
        /// <summary>
        /// Each element is decoded as an ActiveMasterMission.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("active_master_missions", false)]
        public System.Collections.Generic.List<ActiveMasterMission> ActiveMasterMissions { get; set; }
    }

    [System.Serializable]
    public class MissionListResponse : ApiResponseBase
    {
        /// <summary>
        /// The list is reached as ApiResponse.Value.ActiveMasterMissions.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("response", true)]
        public MissionListResponseData Value { get; set; }
    }
}
