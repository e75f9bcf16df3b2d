/*
 * Defines the open_portal request and reply: the request names a master stage plus three flags
 * (published, friend and guild), and the reply wraps a BattleStartInfo under "battle_start_info".
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleOpenPortalRequest
    {
        public BattleOpenPortalRequest()
        {
        }

        /// <summary>
        /// A plain int, so a request built without setting it carries 0.
        /// </summary>
        [SerializeInfo( "master_stage_id", false )]  // serialize/deserialize info
        public int MasterStageId
        {
            get;
            set;
        }

        /// <summary>
        /// The three flags are independent bools tagged "published", "friend" and "guild"; each
        /// defaults to false on a new request.
        /// </summary>
        [SerializeInfo( "published", false )]  // serialize/deserialize info
        public bool Published
        {
            get;
            set;
        }

        [SerializeInfo( "friend", false )]  // serialize/deserialize info
        public bool Friend
        {
            get;
            set;
        }

        [SerializeInfo( "guild", false )]  // serialize/deserialize info
        public bool Guild
        {
            get;
            set;
        }
    }

    [Serializable]
    public class BattleOpenPortalResponseData
    {
        public BattleOpenPortalResponseData()
        {
        }

        /// <summary>
        /// Uses the same BattleStartInfo type and key as the battle start reply.
        /// </summary>
        [SerializeInfo( "battle_start_info", false )]  // serialize/deserialize info
        public BattleStartInfo BattleStartInfo
        {
            get;
            set;
        }
    }

    [Serializable]
    public class BattleOpenPortalResponse : ApiResponseBase
    {
        public BattleOpenPortalResponse()
        {
        }

        [SerializeInfo( "response", true )]  // serialize/deserialize info
        public BattleOpenPortalResponseData Value
        {
            get;
            set;
        }
    }
}
