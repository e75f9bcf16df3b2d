using System.Collections;
using System.Collections.Generic;

using Belterio.Serialization;
using LANRIVEX.Api;

namespace LANRIVEX.Api
{
    public class ApiBattleResult : ApiBase
    {
        public ApiBattleResult(BattleResultRequest request)
        {
            Request     = request;

            Url         = "battle/result";
            IsMsgPack   = true;
        }

        public BattleResultRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            return serializer.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            // Stores the decoded object in the inherited Response, which ApiResponse later casts
            // back to BattleResultResponse.
            Response    = serializer.Deserialize<BattleResultResponse>(bytes);
        }

        public BattleResultResponse ApiResponse
        {
            get { return (BattleResultResponse)Response; }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }
}
