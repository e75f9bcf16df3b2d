/*
 * Request body for the arena match call, sending one MatchStage value under "match_stage".
 */
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [System.Serializable]
    public class ArenaMatchRequest
    {
        public ArenaMatchRequest()
        {
        }

        [SerializeInfo("match_stage", false)]
        public MatchStage MatchStage { get; set; }
    }
}
