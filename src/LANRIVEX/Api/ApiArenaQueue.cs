/*
 * Wraps arena/queue. The request naming a master arena id and a matching type is serialized to
 * MessagePack. The reply is parsed into an ArenaQueueResponse with queue information, stored in
 * Response and typed by ApiResponse.
 */
using System.Collections.Generic;

using Belterio.Serialization;

namespace LANRIVEX.Api
{
    public class ApiArenaQueue : LANRIVEX.Api.ApiBase
    {
        public ApiArenaQueue(LANRIVEX.Api.ArenaQueueRequest request)
            : base()
        {
            Request = request;

            Url = "arena/queue";

            IsMsgPack = true;
        }

        /// <summary>
        /// Only the constructor assigns it, so each call object sends one fixed request.
        /// </summary>
        public LANRIVEX.Api.ArenaQueueRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            var serializer = new MsgPackSerializer();
            return serializer.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            var serializer = new MsgPackSerializer();
            Response = serializer.Deserialize<LANRIVEX.Api.ArenaQueueResponse>(bytes);
        }

        public LANRIVEX.Api.ArenaQueueResponse ApiResponse
        {
            get
            {
                return (LANRIVEX.Api.ArenaQueueResponse)Response;
            }
        }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }
}
