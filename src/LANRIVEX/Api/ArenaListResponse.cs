/*
 * Reply for the arena list call. The payload under "response" carries a list of ArenaInfo entries
 * read from the "arenas" key.
 */
using System.Collections.Generic;

using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [System.Serializable]
    public class ArenaListResponseData
    {
        public ArenaListResponseData()
        {
        }

        [SerializeInfo("arenas", false)]
        public List<LANRIVEX.Api.ArenaInfo> Arenas { get; set; }
    }

    [System.Serializable]
    public class ArenaListResponse : LANRIVEX.Api.ApiResponseBase
    {
        public ArenaListResponse()
        {
        }

        [SerializeInfo("response", true)]
        public LANRIVEX.Api.ArenaListResponseData Value { get; set; }
    }
}
