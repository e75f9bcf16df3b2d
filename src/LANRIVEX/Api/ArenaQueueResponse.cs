/*
 * Reply for the arena queue call. The payload under "response" holds the resulting queue as a
 * QueueInfo read from "queue_info".
 */
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [System.Serializable]
    public class ArenaQueueResponseData
    {
        public ArenaQueueResponseData()
        {
        }

        [SerializeInfo("queue_info", false)]
        public LANRIVEX.Api.QueueInfo QueueInfo { get; set; }
    }

    [System.Serializable]
    public class ArenaQueueResponse : LANRIVEX.Api.ApiResponseBase
    {
        public ArenaQueueResponse()
        {
        }

        [SerializeInfo("response", true)]
        public LANRIVEX.Api.ArenaQueueResponseData Value { get; set; }
    }
}
