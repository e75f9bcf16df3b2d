using System.Collections;
using System.Collections.Generic;

using Belterio.Serialization;
using LANRIVEX.Api;

namespace LANRIVEX.Api
{
    public class ApiBattleStartTraining : ApiBase
    {
        public ApiBattleStartTraining(BattleStartTrainingRequest request)
        {
            Request     = request;

            Url         = "battle/start_training";
            IsMsgPack   = true;
        }

        /// <summary>
        /// Only the constructor assigns this, but the MasterStageId inside can still change and is
        /// read when Serialize runs.
        /// </summary>
        public BattleStartTrainingRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            return serializer.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response    = serializer.Deserialize<BattleStartTrainingResponse>(bytes);
        }

        public BattleStartTrainingResponse ApiResponse
        {
            get { return (BattleStartTrainingResponse)Response; }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }
}
