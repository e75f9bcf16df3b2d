using System.Collections;
using System.Collections.Generic;

using Belterio.Serialization;
using LANRIVEX.Api;

namespace LANRIVEX.Api
{
    public class ApiBattleStart : ApiBase
    {
        public ApiBattleStart(BattleStartRequest request)
        {
            Request     = request;

            Url         = "battle/start";
            IsMsgPack   = true;
        }

        public BattleStartRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            return serializer.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response    = serializer.Deserialize<BattleStartResponse>(bytes);
        }

        public BattleStartResponse ApiResponse
        {
            // Casts the inherited Response. A null Response gives null, and one of another type
            // throws InvalidCastException.
            get { return (BattleStartResponse)Response; }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }
}
