/*
 * Defines the reply to the read_stage_result call: BattleReadStageResultResponse wraps, under the
 * "response" key, a data class that declares no fields, and no request type appears alongside it.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleReadStageResultResponseData
    {
        public BattleReadStageResultResponseData()
        {
        }
    }

    [Serializable]
    public class BattleReadStageResultResponse : ApiResponseBase
    {
        public BattleReadStageResultResponse()
        {
        }

        [SerializeInfo( "response", true )]  // serialize/deserialize info
        public BattleReadStageResultResponseData Value
        {
            get;
            set;
        }
    }
}
