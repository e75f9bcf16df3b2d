/*
 * Reply for the matching state call. The payload under "response" holds the current queue as a
 * QueueInfo read from "queue_info".
 */
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [System.Serializable]
    public class ArenaMatchingStateResponseData
    {
        public ArenaMatchingStateResponseData()
        {
        }

        [SerializeInfo("queue_info", false)]
        public LANRIVEX.Api.QueueInfo QueueInfo { get; set; }
    }

    [System.Serializable]
    public class ArenaMatchingStateResponse : LANRIVEX.Api.ApiResponseBase
    {
        public ArenaMatchingStateResponse()
        {
        }

        [SerializeInfo("response", true)]
        public LANRIVEX.Api.ArenaMatchingStateResponseData Value { get; set; }
    }
}
