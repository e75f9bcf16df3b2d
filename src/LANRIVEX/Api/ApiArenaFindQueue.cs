/*
 * Wraps arena/find_queue. The request carrying a queue code is serialized to MessagePack. The
 * reply is parsed into an ArenaFindQueueResponse holding the found queue's details, stored in
 * Response and exposed typed by ApiResponse.
 */
using System.Collections.Generic;

using Belterio.Serialization;

namespace LANRIVEX.Api
{
    public class ApiArenaFindQueue : LANRIVEX.Api.ApiBase
    {
        public ApiArenaFindQueue(LANRIVEX.Api.ArenaFindQueueRequest request)
            : base()
        {
            Request = request;

            Url = "arena/find_queue";

            IsMsgPack = true;
        }

        /// <summary>
        /// Only the constructor assigns it, so Serialize sends the object that was passed in.
        /// </summary>
        public LANRIVEX.Api.ArenaFindQueueRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            var serializer = new MsgPackSerializer();
            return serializer.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            var serializer = new MsgPackSerializer();
            Response = serializer.Deserialize<LANRIVEX.Api.ArenaFindQueueResponse>(bytes);
        }

        public LANRIVEX.Api.ArenaFindQueueResponse ApiResponse
        {
            get
            {
                return (LANRIVEX.Api.ArenaFindQueueResponse)Response;
            }
        }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }
}
