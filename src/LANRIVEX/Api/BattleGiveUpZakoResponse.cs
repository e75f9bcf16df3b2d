/*
 * Defines the reply for the give_up_zako call: BattleGiveUpZakoResponse wraps, under the
 * "response" key, a data class with no fields of its own.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleGiveUpZakoResponseData
    {
        public BattleGiveUpZakoResponseData()
        {
        }
    }

    [Serializable]
    public class BattleGiveUpZakoResponse : ApiResponseBase
    {
        public BattleGiveUpZakoResponse()
        {
        }

        [SerializeInfo( "response", true )]  // serialize/deserialize info
        public BattleGiveUpZakoResponseData Value
        {
            get;
            set;
        }
    }
}
