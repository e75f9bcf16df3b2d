/*
 * Reply for changing a queue's state. The payload under "response" holds the resulting QueueInfo,
 * the same shape the other arena queue calls return.
 */
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [System.Serializable]
    public class ArenaChangeQueueStateResponseData
    {
        public ArenaChangeQueueStateResponseData()
        {
        }

        [SerializeInfo("queue_info", false)]
        public LANRIVEX.Api.QueueInfo QueueInfo { get; set; }
    }

    [System.Serializable]
    public class ArenaChangeQueueStateResponse : LANRIVEX.Api.ApiResponseBase
    {
        public ArenaChangeQueueStateResponse()
        {
        }

        [SerializeInfo("response", true)]
        public LANRIVEX.Api.ArenaChangeQueueStateResponseData Value { get; set; }
    }
}
