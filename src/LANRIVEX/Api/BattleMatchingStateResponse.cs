/*
 * Defines the reply to the matching state query: under "response" it carries the room id and code,
 * the stage id, the boss flag and the list of room members.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleMatchingStateResponseData
    {
        public BattleMatchingStateResponseData()
        {
        }

        [SerializeInfo( "room_id", false )]  // serialize/deserialize info
        public int RoomId
        {
            get;
            set;
        }

        /// <summary>
        /// This tagged property may hold null; RoomCode wraps it with a non-null getter.
        /// </summary>
        [SerializeInfo( "room_code", false )]  // serialize/deserialize info
        public string RoomCodeNullable
        {
            get;
            set;
        }

        public string RoomCode
        {
            get
            {
                // With RoomCodeNullable null this returns string.Empty; with a code set, it
                // returns that code unchanged.
                return RoomCodeNullable ?? string.Empty;
            }
        }

        [SerializeInfo( "master_stage_id", false )]  // serialize/deserialize info
        public int MasterStageId
        {
            get;
            set;
        }

        [SerializeInfo( "boss", false )]  // serialize/deserialize info
        public bool Boss
        {
            get;
            set;
        }

        /// <summary>
        /// Has no initializer, so it is null on a new object, and iterating it then throws
        /// NullReferenceException.
        /// </summary>
        [SerializeInfo( "room_members", false )]  // serialize/deserialize info
        public List<RoomMember> RoomMembers
        {
            get;
            set;
        }
    }

    [Serializable]
    public class BattleMatchingStateResponse : ApiResponseBase
    {
        public BattleMatchingStateResponse()
        {
        }

        [SerializeInfo( "response", true )]  // serialize/deserialize info
        public BattleMatchingStateResponseData Value
        {
            get;
            set;
        }
    }
}
