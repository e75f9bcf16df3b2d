/*
 * Defines the join_room request and reply: the request names a room by id and by an optional code,
 * and the reply wraps an empty data class under "response".
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleJoinRoomRequest
    {
        public BattleJoinRoomRequest()
        {
        }

        [SerializeInfo( "room_id", false )]  // serialize/deserialize info
        public int RoomId
        {
            get;
            set;
        }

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
                // Falls back to string.Empty when no code was set, so RoomCode never returns null.
                return RoomCodeNullable ?? string.Empty;
            }
        }
    }

    [Serializable]
    public class BattleJoinRoomResponseData
    {
        public BattleJoinRoomResponseData()
        {
        }
    }

    [Serializable]
    public class BattleJoinRoomResponse : ApiResponseBase
    {
        public BattleJoinRoomResponse()
        {
        }

        [SerializeInfo( "response", true )]  // serialize/deserialize info
        public BattleJoinRoomResponseData Value
        {
            get;
            set;
        }
    }
}
