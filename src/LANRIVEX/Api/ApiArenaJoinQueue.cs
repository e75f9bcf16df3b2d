/*
 * Wraps arena/join_queue. The request naming a queue code is serialized to MessagePack. The reply
 * is parsed into an ArenaJoinQueueResponse with the joined queue's state, kept in Response and
 * returned typed by ApiResponse.
 */
using System.Collections.Generic;

using Belterio.Serialization;

namespace LANRIVEX.Api
{
    public class ApiArenaJoinQueue : LANRIVEX.Api.ApiBase
    {
        public ApiArenaJoinQueue(LANRIVEX.Api.ArenaJoinQueueRequest request)
            : base()
        {
            Request = request;

            Url = "arena/join_queue";

            IsMsgPack = true;
        }

        public LANRIVEX.Api.ArenaJoinQueueRequest Request { get; private set; }

        /// <summary>
        /// The request object passed to the constructor becomes the MessagePack body.
        /// </summary>
        public override byte[] Serialize()
        {
            var serializer = new MsgPackSerializer();
            return serializer.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            var serializer = new MsgPackSerializer();
            Response = serializer.Deserialize<LANRIVEX.Api.ArenaJoinQueueResponse>(bytes);
        }

        public LANRIVEX.Api.ArenaJoinQueueResponse ApiResponse
        {
            get
            {
                return (LANRIVEX.Api.ArenaJoinQueueResponse)Response;
            }
        }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }
}
