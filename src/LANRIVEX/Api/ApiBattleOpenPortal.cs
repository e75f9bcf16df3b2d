using System.Collections;
using System.Collections.Generic;

using Belterio.Serialization;
using LANRIVEX.Api;

namespace LANRIVEX.Api
{
    public class ApiBattleOpenPortal : ApiBase
    {
        public ApiBattleOpenPortal(BattleOpenPortalRequest request)
        {
            Request     = request;

            Url         = "battle/open_portal";
            IsMsgPack   = true;
        }

        /// <summary>
        /// Set once by the constructor, which does not check for null, so a null request is passed
        /// to the serializer unchanged.
        /// </summary>
        public BattleOpenPortalRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            return serializer.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response    = serializer.Deserialize<BattleOpenPortalResponse>(bytes);
        }

        public BattleOpenPortalResponse ApiResponse
        {
            get { return (BattleOpenPortalResponse)Response; }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }
}
