using System.Collections;
using System.Collections.Generic;

using Belterio.Serialization;
using LANRIVEX.Api;

namespace LANRIVEX.Api
{
    public class ApiBattleMatch : ApiBase
    {
        public ApiBattleMatch(BattleMatchRequest request)
        {
            Request     = request;

            Url         = "battle/match";
            IsMsgPack   = true;
        }

        public BattleMatchRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            // The constructor keeps a reference rather than a copy, so any change to the request's
            // MatchStage before this runs is included.
            return serializer.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response    = serializer.Deserialize<BattleMatchResponse>(bytes);
        }

        public BattleMatchResponse ApiResponse
        {
            get { return (BattleMatchResponse)Response; }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }
}
