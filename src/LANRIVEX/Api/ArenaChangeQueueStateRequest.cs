/*
 * Request body for changing a queue's state, sending only the joinable flag under "joinable".
 */
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [System.Serializable]
    public class ArenaChangeQueueStateRequest
    {
        public ArenaChangeQueueStateRequest()
        {
        }

        [SerializeInfo("joinable", false)]
        public bool Joinable { get; set; }
    }
}
