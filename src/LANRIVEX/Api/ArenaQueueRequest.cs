/*
 * Request body for queuing into an arena. It names the master arena id and a matching type, which
 * is a MatchingType declared inside Arena.
 */
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [System.Serializable]
    public class ArenaQueueRequest
    {
        public ArenaQueueRequest()
        {
        }

        [SerializeInfo("master_arena_id", false)]
        public int MasterArenaId { get; set; }

        [SerializeInfo("type", false)]
        public LANRIVEX.Api.Arena.MatchingType Type { get; set; }
    }
}
