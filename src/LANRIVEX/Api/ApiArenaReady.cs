/*
 * Wraps the "arena/ready" call: the constructor stores an ArenaReadyRequest and sets the path and
 * MessagePack flag, Serialize encodes that request, and Deserialize decodes the reply into an
 * ArenaReadyResponse that ApiResponse exposes.
 */
using System.Collections;
using System.Collections.Generic;

using Belterio.Serialization;
using LANRIVEX.Api;

namespace LANRIVEX.Api
{
    public class ApiArenaReady : ApiBase
    {
        public ApiArenaReady(ArenaReadyRequest request)
        {
            Request     = request;

            Url         = "arena/ready";
            IsMsgPack   = true;
        }

        public ArenaReadyRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            return serializer.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            MsgPackSerializer serializer = new MsgPackSerializer();
            Response    = serializer.Deserialize<ArenaReadyResponse>(bytes);
        }

        public ArenaReadyResponse ApiResponse
        {
            // Casts the shared Response. A null Response gives null, and a Response of another
            // type throws InvalidCastException.
            get { return (ArenaReadyResponse)Response; }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }
}
