using System.Collections;
using System.Collections.Generic;

using Belterio.Serialization;
using LANRIVEX.Api;

namespace LANRIVEX.Api
{
    public class ApiBattleDismiss : ApiBase
    {
        public ApiBattleDismiss()
        {
            Url         = "battle/dismiss";
            IsMsgPack   = true;
        }

        public override byte[] Serialize()
        {
            // No request type exists for this call, so no bytes are built and null is returned.
            return null;
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response    = serializer.Deserialize<BattleDismissResponse>(bytes);
        }

        public BattleDismissResponse ApiResponse
        {
            get { return (BattleDismissResponse)Response; }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }
}
