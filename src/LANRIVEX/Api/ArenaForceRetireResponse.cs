/*
 * Reply for forcing a retirement from the arena. The payload under "response" declares no fields,
 * so only its presence is carried.
 */
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [System.Serializable]
    public class ArenaForceRetireResponseData
    {
        public ArenaForceRetireResponseData()
        {
        }
    }

    [System.Serializable]
    public class ArenaForceRetireResponse : LANRIVEX.Api.ApiResponseBase
    {
        public ArenaForceRetireResponse()
        {
        }

        [SerializeInfo("response", true)]
        public LANRIVEX.Api.ArenaForceRetireResponseData Value { get; set; }
    }
}
