/*
 * Defines the battle result request and reply: the request reports a win flag and three counts,
 * and the reply data holds a Reward plus lists of mission rewards and mission progress entries,
 * all wrapped under "response".
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleResultRequest
    {
        public BattleResultRequest()
        {
        }

        /// <summary>
        /// All four request values default to false or 0 on a new object, so any left unset keep
        /// those values when Serialize reads the request.
        /// </summary>
        [SerializeInfo( "win", false )]  // serialize/deserialize info
        public bool Win
        {
            get;
            set;
        }

        [SerializeInfo( "lesser_count", false )]  // serialize/deserialize info
        public int LesserCount
        {
            get;
            set;
        }

        [SerializeInfo( "turn_count", false )]  // serialize/deserialize info
        public int TurnCount
        {
            get;
            set;
        }

        [SerializeInfo( "knocked_out_count", false )]  // serialize/deserialize info
        public int KnockedOutCount
        {
            get;
            set;
        }
    }

    [Serializable]
    public class BattleResultResponseData
    {
        public BattleResultResponseData()
        {
        }

        [SerializeInfo( "reward", false )]  // serialize/deserialize info
        public Reward Reward
        {
            get;
            set;
        }

        /// <summary>
        /// Both lists have no initializer and are null on a new object, so check them for null
        /// before iterating.
        /// </summary>
        [SerializeInfo( "mission_rewards", false )]  // serialize/deserialize info
        public List<MissionReward> MissionRewards
        {
            get;
            set;
        }

        /// <summary>
        /// Entries are ActiveMasterMission objects under the "mission_progresses" key, kept
        /// separate from the reward list above.
        /// </summary>
        [SerializeInfo( "mission_progresses", false )]  // serialize/deserialize info
        public List<ActiveMasterMission> MissionProgresses
        {
            get;
            set;
        }
    }

    [Serializable]
    public class BattleResultResponse : ApiResponseBase
    {
        public BattleResultResponse()
        {
        }

        [SerializeInfo( "response", true )]  // serialize/deserialize info
        public BattleResultResponseData Value
        {
            get;
            set;
        }
    }
}
