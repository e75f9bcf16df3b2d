/*
 * Reply for finding an arena queue. The "response" payload holds the found queue as a QueueInfo,
 * with its members, lock state and connection address.
 */
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [System.Serializable]
    public class ArenaFindQueueResponseData
    {
        public ArenaFindQueueResponseData()
        {
        }

        [SerializeInfo("queue_info", false)]
        public LANRIVEX.Api.QueueInfo QueueInfo { get; set; }
    }

    [System.Serializable]
    public class ArenaFindQueueResponse : LANRIVEX.Api.ApiResponseBase
    {
        public ArenaFindQueueResponse()
        {
        }

        [SerializeInfo("response", true)]
        public LANRIVEX.Api.ArenaFindQueueResponseData Value { get; set; }
    }
}
