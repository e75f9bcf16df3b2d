/*
 * Declares the MessagePack shapes for the arena ready call: ArenaReadyRequest carries one ready
 * flag, and ArenaReadyResponse wraps, under the "response" key, an ArenaReadyResponseData that
 * holds the queue info.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class ArenaReadyRequest
    {
        public ArenaReadyRequest()
        {
        }

        /// <summary>
        /// Tagged "ready"; a new request holds false until it is set.
        /// </summary>
        [SerializeInfo( "ready", false )]  // serialize/deserialize info
        public bool Ready
        {
            get;
            set;
        }
    }

    [Serializable]
    public class ArenaReadyResponseData
    {
        public ArenaReadyResponseData()
        {
        }

        [SerializeInfo( "queue_info", false )]  // serialize/deserialize info
        public QueueInfo QueueInfo
        {
            get;
            set;
        }
    }

    [Serializable]
    public class ArenaReadyResponse : ApiResponseBase
    {
        public ArenaReadyResponse()
        {
        }

        /// <summary>
        /// Only this wrapper property has true as the second SerializeInfo argument; the inner
        /// properties have false.
        /// </summary>
        [SerializeInfo( "response", true )]  // serialize/deserialize info
        public ArenaReadyResponseData Value
        {
            get;
            set;
        }
    }
}
