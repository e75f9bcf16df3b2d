/*
 * Defines the room list request and reply: the request carries an optional room code and master
 * stage id, each stored as a nullable tagged property with a non-null getter beside it, and the
 * reply lists Room entries under "rooms".
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleRoomListRequest
    {
        public BattleRoomListRequest()
        {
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
                return RoomCodeNullable ?? string.Empty;
            }
        }

        /// <summary>
        /// The int? type lets the stage be left unset as null, and only this property is tagged.
        /// </summary>
        [SerializeInfo( "master_stage_id", false )]  // serialize/deserialize info
        public int? MasterStageIdNullable
        {
            get;
            set;
        }

        public int MasterStageId
        {
            get
            {
                // MasterStageIdNullable of 42 returns 42 and null returns 0, so a 0 here cannot
                // tell an unset stage from a stored 0.
                return MasterStageIdNullable.HasValue ? MasterStageIdNullable.Value : 0;
            }
        }
    }

    [Serializable]
    public class BattleRoomListResponseData
    {
        public BattleRoomListResponseData()
        {
        }

        [SerializeInfo( "rooms", false )]  // serialize/deserialize info
        public List<Room> Rooms
        {
            get;
            set;
        }
    }

    [Serializable]
    public class BattleRoomListResponse : ApiResponseBase
    {
        public BattleRoomListResponse()
        {
        }

        [SerializeInfo( "response", true )]  // serialize/deserialize info
        public BattleRoomListResponseData Value
        {
            get;
            set;
        }
    }
}
