/*
 * Wraps the arena/dequeue call, which takes no request body, so Serialize returns null. The
 * MessagePack reply is parsed into an ArenaDequeueResponse, held in Response and cast back by
 * ApiResponse.
 */
using System.Collections.Generic;

using Belterio.Serialization;

namespace LANRIVEX.Api
{
    public class ApiArenaDequeue : LANRIVEX.Api.ApiBase
    {
        public ApiArenaDequeue() : base()
        {
            Url = "arena/dequeue";

            IsMsgPack = true;
        }

        public override byte[] Serialize()
        {
            return null;
        }

        public override void Deserialize(byte[] bytes)
        {
            var serializer = new MsgPackSerializer();
            Response = serializer.Deserialize<LANRIVEX.Api.ArenaDequeueResponse>(bytes);
        }

        public LANRIVEX.Api.ArenaDequeueResponse ApiResponse
        {
            get
            {
                // Throws InvalidCastException if Response holds another type.
                return (LANRIVEX.Api.ArenaDequeueResponse)Response;
            }
        }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }
}
