/*
 * Defines the training start request and reply: the request carries a master stage id, and the
 * reply data holds a BattleStartBoss rather than the BattleStartInfo returned by the normal battle
 * start.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleStartTrainingRequest
    {
        public BattleStartTrainingRequest()
        {
        }

        [SerializeInfo( "master_stage_id", false )]  // serialize/deserialize info
        public int MasterStageId
        {
            get;
            set;
        }
    }

    [Serializable]
    public class BattleStartTrainingResponseData
    {
        public BattleStartTrainingResponseData()
        {
        }

        /// <summary>
        /// Uses the same key and type as BattleInfoResponseData.BattleStartBoss.
        /// </summary>
        [SerializeInfo( "battle_start_boss", false )]  // serialize/deserialize info
        public BattleStartBoss BattleStartBoss
        {
            get;
            set;
        }
    }

    [Serializable]
    public class BattleStartTrainingResponse : ApiResponseBase
    {
        public BattleStartTrainingResponse()
        {
        }

        /// <summary>
        /// Null on a new response until it is set.
        /// </summary>
        [SerializeInfo( "response", true )]  // serialize/deserialize info
        public BattleStartTrainingResponseData Value
        {
            get;
            set;
        }
    }
}
