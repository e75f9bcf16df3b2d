using System.Collections;
using System.Collections.Generic;

using Belterio.Serialization;
using LANRIVEX.Api;

namespace LANRIVEX.Api
{
    public class ApiBattleFinishZako : ApiBase
    {
        public ApiBattleFinishZako()
        {
            Url         = "battle/finish_zako";
            IsMsgPack   = true;
        }

        public override byte[] Serialize()
        {
            return null;
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response    = serializer.Deserialize<BattleFinishZakoResponse>(bytes);
        }

        public BattleFinishZakoResponse ApiResponse
        {
            // Throws InvalidCastException if Response was set to another type, and yields null
            // when Response is null.
            get { return (BattleFinishZakoResponse)Response; }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }
}
