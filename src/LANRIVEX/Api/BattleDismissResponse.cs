/*
 * Defines the reply for the battle dismiss call: BattleDismissResponse holds, under the "response"
 * key, a data class that declares no fields.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleDismissResponseData
    {
        public BattleDismissResponseData()
        {
        }
    }

    [Serializable]
    public class BattleDismissResponse : ApiResponseBase
    {
        public BattleDismissResponse()
        {
        }

        [SerializeInfo( "response", true )]  // serialize/deserialize info
        public BattleDismissResponseData Value
        {
            get;
            set;
        }
    }
}
