/*
 * Defines the campaign list reply, which under "response" carries a list of ActiveCampaign entries
 * keyed "campaigns".
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class CampaignListResponseData
    {
        public CampaignListResponseData()
        {
        }

        /// <summary>
        /// Has no initializer and is null on a new object, so check it before iterating.
        /// </summary>
        [SerializeInfo( "campaigns", false )]  // serialize/deserialize info
        public List<ActiveCampaign> Campaigns
        {
            get;
            set;
        }
    }

    [Serializable]
    public class CampaignListResponse : ApiResponseBase
    {
        public CampaignListResponse()
        {
        }

        [SerializeInfo( "response", true )]  // serialize/deserialize info
        public CampaignListResponseData Value
        {
            get;
            set;
        }
    }
}
