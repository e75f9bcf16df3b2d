using System.Collections;
using System.Collections.Generic;

using Belterio.Serialization;
using LANRIVEX.Api;

namespace LANRIVEX.Api
{
    public class ApiBattleInfo : ApiBase
    {
        public ApiBattleInfo()
        {
            Url         = "battle/info";
            IsMsgPack   = true;
        }

        public override byte[] Serialize()
        {
            return null;
        }

        public override void Deserialize(byte[] bytes)
        {
            // A new serializer is made on each call, so no serializer state is shared between
            // calls or instances.
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response    = serializer.Deserialize<BattleInfoResponse>(bytes);
        }

        public BattleInfoResponse ApiResponse
        {
            get { return (BattleInfoResponse)Response; }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }
}
