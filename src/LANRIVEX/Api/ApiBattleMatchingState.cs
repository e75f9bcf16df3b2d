using System.Collections;
using System.Collections.Generic;

using Belterio.Serialization;
using LANRIVEX.Api;

namespace LANRIVEX.Api
{
    public class ApiBattleMatchingState : ApiBase
    {
        public ApiBattleMatchingState()
        {
            Url         = "battle/matching_state";
            IsMsgPack   = true;
        }

        public override byte[] Serialize()
        {
            // Null is returned because there is no request type to encode.
            return null;
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response    = serializer.Deserialize<BattleMatchingStateResponse>(bytes);
        }

        public BattleMatchingStateResponse ApiResponse
        {
            // A Response of another type makes this cast throw InvalidCastException.
            get { return (BattleMatchingStateResponse)Response; }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }
}
