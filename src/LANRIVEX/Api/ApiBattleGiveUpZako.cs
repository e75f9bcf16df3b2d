using System.Collections;
using System.Collections.Generic;

using Belterio.Serialization;
using LANRIVEX.Api;

namespace LANRIVEX.Api
{
    public class ApiBattleGiveUpZako : ApiBase
    {
        public ApiBattleGiveUpZako()
        {
            Url         = "battle/give_up_zako";
            IsMsgPack   = true;
        }

        public override byte[] Serialize()
        {
            // Returns null because the call carries no request fields.
            return null;
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response    = serializer.Deserialize<BattleGiveUpZakoResponse>(bytes);
        }

        public BattleGiveUpZakoResponse ApiResponse
        {
            get { return (BattleGiveUpZakoResponse)Response; }
        }

        /// <summary>
        /// Empty: no values are taken from the dictionary for this call.
        /// </summary>
        protected override void onSetParameter(IDictionary response)
        {
        }
    }
}
