/*
 * Sends a "mission/receive_reward" call for one mission id and decodes the reply. The request kept
 * by the constructor is encoded by Serialize with the MsgPackSerializer. Deserialize produces a
 * MissionReceiveRewardResponse, whose Value holds a single AbstractItem. ApiResponse exposes that
 * object typed, by casting the stored Response.
 */
namespace LANRIVEX.Api
{
    public class ApiMissionReceiveReward : ApiBase
    {
        /// <summary>
        /// The request must be supplied here; the private setter keeps it from being replaced.
        /// </summary>
        public ApiMissionReceiveReward(MissionReceiveRewardRequest request)
        {
            // Stored by reference, so MissionId is read when Serialize runs.
            Request = request;
            Url = "mission/receive_reward";
            IsMsgPack = true;
        }

        /// <summary>
        /// リクエスト
        /// </summary>
        public MissionReceiveRewardRequest Request { get; private set; }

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
            // The single mission id is the whole payload.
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
            Response = msgPackSerializer.Deserialize<MissionReceiveRewardResponse>(bytes);
        }

        /// ********************************
        /// <summary>
        /// 外部からアクセスするのにレスポンスをキャストして渡す
        /// </summary>
        /// ********************************
        public MissionReceiveRewardResponse ApiResponse { get { return (MissionReceiveRewardResponse)Response; } }

        /// <summary>
        /// レスポンスからパラメータを取得
        /// </summary>
        protected override void onSetParameter(System.Collections.IDictionary response) { }

    }

    [System.Serializable]
    public class MissionReceiveRewardRequest
    {
        /// <summary>
        /// A 32-bit signed int, unlike the unsigned 64-bit item and jewel ids, so values above
        /// 2147483647 cannot be held.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("mission_id", false)]
        public int MissionId { get; set; }
    }

    [System.Serializable]
    public class MissionReceiveRewardResponseData
    {
        /// <summary>
        /// A single AbstractItem, decoded as a nested object, not a list.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("abstract_item", false)]
        public AbstractItem AbstractItem { get; set; }
    }

    [System.Serializable]
    public class MissionReceiveRewardResponse : ApiResponseBase
    {
        /// <summary>
        /// Read as ApiResponse.Value.AbstractItem.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("response", true)]
        public MissionReceiveRewardResponseData Value { get; set; }
    }
}
