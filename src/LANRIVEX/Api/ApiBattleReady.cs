using System.Collections;
using System.Collections.Generic;

using Belterio.Serialization;
using LANRIVEX.Api;

namespace LANRIVEX.Api
{
    public class ApiBattleReady : ApiBase
    {
        public ApiBattleReady(BattleReadyRequest request)
        {
            Request     = request;

            Url         = "battle/ready";
            IsMsgPack   = true;
        }

        public BattleReadyRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            // Encodes the stored request at call time, so a Ready value changed after construction
            // is the one that gets sent.
            return serializer.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response    = serializer.Deserialize<BattleReadyResponse>(bytes);
        }

        public BattleReadyResponse ApiResponse
        {
            // A null Response gives null, and a Response of any other type throws
            // InvalidCastException.
            get { return (BattleReadyResponse)Response; }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }
}
