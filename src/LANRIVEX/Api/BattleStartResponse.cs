/*
 * Defines the battle start request and reply: the request carries one master stage id, and the
 * reply wraps a BattleStartInfo under "battle_start_info" inside the "response" object.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleStartRequest
    {
        public BattleStartRequest()
        {
        }

        /// <summary>
        /// A plain int, so an unset id is 0 rather than null, unlike MasterStageIdNullable in the
        /// room list request.
        /// </summary>
        [SerializeInfo( "master_stage_id", false )]  // serialize/deserialize info
        public int MasterStageId
        {
            get;
            set;
        }
    }

    [Serializable]
    public class BattleStartResponseData
    {
        public BattleStartResponseData()
        {
        }

        [SerializeInfo( "battle_start_info", false )]  // serialize/deserialize info
        public BattleStartInfo BattleStartInfo
        {
            get;
            set;
        }
    }

    [Serializable]
    public class BattleStartResponse : ApiResponseBase
    {
        public BattleStartResponse()
        {
        }

        [SerializeInfo( "response", true )]  // serialize/deserialize info
        public BattleStartResponseData Value
        {
            get;
            set;
        }
    }
}
