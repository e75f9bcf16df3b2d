/*
 * Defines the reply for the finish_zako call: BattleFinishZakoResponse wraps, under the "response"
 * key, data carrying a room id, a master stage id and a boss flag.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleFinishZakoResponseData
    {
        public BattleFinishZakoResponseData()
        {
        }

        [SerializeInfo( "room_id", false )]  // serialize/deserialize info
        public int RoomId
        {
            get;
            set;
        }

        [SerializeInfo( "master_stage_id", false )]  // serialize/deserialize info
        public int MasterStageId
        {
            get;
            set;
        }

        /// <summary>
        /// Defaults to false on a new object, just as RoomId and MasterStageId default to 0.
        /// </summary>
        [SerializeInfo( "boss", false )]  // serialize/deserialize info
        public bool Boss
        {
            get;
            set;
        }
    }

    [Serializable]
    public class BattleFinishZakoResponse : ApiResponseBase
    {
        public BattleFinishZakoResponse()
        {
        }

        /// <summary>
        /// Null on a new response until it is set.
        /// </summary>
        [SerializeInfo( "response", true )]  // serialize/deserialize info
        public BattleFinishZakoResponseData Value
        {
            get;
            set;
        }
    }
}
