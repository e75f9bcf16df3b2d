/*
 * Defines the reply for the battle info call, a BattleInfoResponse whose "response" value holds a
 * single BattleStartBoss under "battle_start_boss".
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleInfoResponseData
    {
        public BattleInfoResponseData()
        {
        }

        /// <summary>
        /// Uses the same "battle_start_boss" key and type as the training start reply.
        /// </summary>
        [SerializeInfo( "battle_start_boss", false )]  // serialize/deserialize info
        public BattleStartBoss BattleStartBoss
        {
            get;
            set;
        }
    }

    [Serializable]
    public class BattleInfoResponse : ApiResponseBase
    {
        public BattleInfoResponse()
        {
        }

        [SerializeInfo( "response", true )]  // serialize/deserialize info
        public BattleInfoResponseData Value
        {
            get;
            set;
        }
    }
}
