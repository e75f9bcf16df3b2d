/*
 * Defines the battle ready request and reply: the request carries one bool under "ready", and the
 * reply wraps a field-less data class under "response".
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleReadyRequest
    {
        public BattleReadyRequest()
        {
        }

        /// <summary>
        /// Has the same shape as ArenaReadyRequest.Ready but is used by the battle/ready call.
        /// </summary>
        [SerializeInfo( "ready", false )]  // serialize/deserialize info
        public bool Ready
        {
            get;
            set;
        }
    }

    [Serializable]
    public class BattleReadyResponseData
    {
        public BattleReadyResponseData()
        {
        }
    }

    [Serializable]
    public class BattleReadyResponse : ApiResponseBase
    {
        public BattleReadyResponse()
        {
        }

        [SerializeInfo( "response", true )]  // serialize/deserialize info
        public BattleReadyResponseData Value
        {
            get;
            set;
        }
    }
}
