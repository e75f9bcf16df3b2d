/*
 * Reply for the arena match call. The payload under "response" holds the queue's state as a
 * QueueInfo read from "queue_info".
 */
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [System.Serializable]
    public class ArenaMatchResponseData
    {
        public ArenaMatchResponseData()
        {
        }

        [SerializeInfo("queue_info", false)]
        public LANRIVEX.Api.QueueInfo QueueInfo { get; set; }
    }

    [System.Serializable]
    public class ArenaMatchResponse : LANRIVEX.Api.ApiResponseBase
    {
        public ArenaMatchResponse()
        {
        }

        [SerializeInfo("response", true)]
        public LANRIVEX.Api.ArenaMatchResponseData Value { get; set; }
    }
}
