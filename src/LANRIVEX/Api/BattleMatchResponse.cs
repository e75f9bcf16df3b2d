/*
 * Defines the battle match request and reply: the request sends one MatchStage under
 * "match_stage", and the reply data gives a room id and a room_changed flag, wrapped under
 * "response".
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleMatchRequest
    {
        public BattleMatchRequest()
        {
        }

        [SerializeInfo( "match_stage", false )]  // serialize/deserialize info
        public MatchStage MatchStage
        {
            get;
            set;
        }
    }

    [Serializable]
    public class BattleMatchResponseData
    {
        public BattleMatchResponseData()
        {
        }

        /// <summary>
        /// Defaults to 0, and RoomChanged to false, on a new object.
        /// </summary>
        [SerializeInfo( "room_id", false )]  // serialize/deserialize info
        public int RoomId
        {
            get;
            set;
        }

        [SerializeInfo( "room_changed", false )]  // serialize/deserialize info
        public bool RoomChanged
        {
            get;
            set;
        }
    }

    [Serializable]
    public class BattleMatchResponse : ApiResponseBase
    {
        public BattleMatchResponse()
        {
        }

        /// <summary>
        /// Like the other wrappers, this is the only property in its class tagged with true as the
        /// second SerializeInfo argument.
        /// </summary>
        [SerializeInfo( "response", true )]  // serialize/deserialize info
        public BattleMatchResponseData Value
        {
            get;
            set;
        }
    }
}
