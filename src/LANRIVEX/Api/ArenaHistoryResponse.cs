/*
 * Reply for the arena history call. The payload under "response" holds a list of ArenaHistory
 * entries read from the "arena_histories" key.
 */
using System.Collections.Generic;

using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [System.Serializable]
    public class ArenaHistoryResponseData
    {
        public ArenaHistoryResponseData()
        {
        }

        [SerializeInfo("arena_histories", false)]
        public List<LANRIVEX.Api.ArenaHistory> ArenaHistories { get; set; }
    }

    [System.Serializable]
    public class ArenaHistoryResponse : LANRIVEX.Api.ApiResponseBase
    {
        public ArenaHistoryResponse()
        {
        }

        [SerializeInfo("response", true)]
        public LANRIVEX.Api.ArenaHistoryResponseData Value { get; set; }
    }
}
