/*
 * Reply for joining an arena queue. The "response" payload holds the joined queue's state as a
 * QueueInfo read from "queue_info".
 */
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [System.Serializable]
    public class ArenaJoinQueueResponseData
    {
        public ArenaJoinQueueResponseData()
        {
        }

        [SerializeInfo("queue_info", false)]
        public LANRIVEX.Api.QueueInfo QueueInfo { get; set; }
    }

    [System.Serializable]
    public class ArenaJoinQueueResponse : LANRIVEX.Api.ApiResponseBase
    {
        public ArenaJoinQueueResponse()
        {
        }

        [SerializeInfo("response", true)]
        public LANRIVEX.Api.ArenaJoinQueueResponseData Value { get; set; }
    }
}
