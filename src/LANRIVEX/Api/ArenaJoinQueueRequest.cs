/*
 * Request body for joining an arena queue, naming it by the code sent under "queue_code".
 */
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [System.Serializable]
    public class ArenaJoinQueueRequest
    {
        public ArenaJoinQueueRequest()
        {
        }

        [SerializeInfo("queue_code", false)]
        public string QueueCode { get; set; }
    }
}
