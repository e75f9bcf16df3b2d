using System.Collections;
using System.Collections.Generic;

using Belterio.Serialization;
using LANRIVEX.Api;

namespace LANRIVEX.Api
{
    public class ApiBattleReadStageResult : ApiBase
    {
        public ApiBattleReadStageResult()
        {
            Url         = "battle/read_stage_result";
            IsMsgPack   = true;
        }

        public override byte[] Serialize()
        {
            // No request type exists for this call, so null is returned and no serializer is
            // created.
            return null;
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response    = serializer.Deserialize<BattleReadStageResultResponse>(bytes);
        }

        public BattleReadStageResultResponse ApiResponse
        {
            get { return (BattleReadStageResultResponse)Response; }
        }

        /// <summary>
        /// Empty, because nothing is read from the dictionary here.
        /// </summary>
        protected override void onSetParameter(IDictionary response)
        {
        }
    }
}
