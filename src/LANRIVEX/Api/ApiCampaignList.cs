using System.Collections;
using System.Collections.Generic;

using Belterio.Serialization;
using LANRIVEX.Api;

namespace LANRIVEX.Api
{
    public class ApiCampaignList : ApiBase
    {
        public ApiCampaignList()
        {
            Url         = "campaign/list";
            IsMsgPack   = true;
        }

        public override byte[] Serialize()
        {
            // Returns null because this call has no request object to encode.
            return null;
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response    = serializer.Deserialize<CampaignListResponse>(bytes);
        }

        public CampaignListResponse ApiResponse
        {
            get { return (CampaignListResponse)Response; }
        }

        /// <summary>
        /// Empty: nothing is taken from the dictionary here.
        /// </summary>
        protected override void onSetParameter(IDictionary response)
        {
        }
    }
}
