/*
 * Calls the debug/battle_start endpoint with a stage id and a group id. Serialize packs the
 * DebugBattleStartRequest with MessagePack. Deserialize decodes the reply into a
 * DebugBattleStartResponse whose data carries a BattleStartInfo, read through ApiResponse.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class ApiDebugBattleStart : ApiBase
    {
        public ApiDebugBattleStart(DebugBattleStartRequest request)
        {
            Request = request;

            Url = "debug/battle_start";

            IsMsgPack = true;
        }

        public DebugBattleStartRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            var s = new MsgPackSerializer();

            return s.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            var s = new MsgPackSerializer();

            // Replaces any earlier Response; the cast in ApiResponse depends on this exact type.
            Response = s.Deserialize<DebugBattleStartResponse>(bytes);
        }

        public DebugBattleStartResponse ApiResponse
        {
            get
            {
                return (DebugBattleStartResponse)Response;
            }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }

    [Serializable]
    public class DebugBattleStartRequest
    {
        /// <summary>
        /// Both request fields are non-nullable ints, so a request built without setting them
        /// carries 0 for each.
        /// </summary>
        [SerializeInfo("master_stage_id", false)]
        public int MasterStageId { get; set; }

        [SerializeInfo("group_id", false)]
        public int GroupId { get; set; }
    }

    [Serializable]
    public class DebugBattleStartResponseData
    {
        /// <summary>
        /// Decoded from the key battle_start_info as one BattleStartInfo.
        /// </summary>
        [SerializeInfo("battle_start_info", false)]
        public BattleStartInfo BattleStartInfo { get; set; }
    }

    [Serializable]
    public class DebugBattleStartResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public DebugBattleStartResponseData Value { get; set; }
    }
}
