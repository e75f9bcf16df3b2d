/*
 * Wraps arena/change_queue_state. The given ArenaChangeQueueStateRequest, which holds the new
 * joinable flag, is serialized to MessagePack. The reply is parsed into an
 * ArenaChangeQueueStateResponse, stored in Response and exposed typed through ApiResponse.
 */
using System.Collections.Generic;

using Belterio.Serialization;

namespace LANRIVEX.Api
{
    public class ApiArenaChangeQueueState : LANRIVEX.Api.ApiBase
    {
        public ApiArenaChangeQueueState(LANRIVEX.Api.ArenaChangeQueueStateRequest request)
            : base()
        {
            Request = request;

            Url = "arena/change_queue_state";

            IsMsgPack = true;
        }

        public LANRIVEX.Api.ArenaChangeQueueStateRequest Request { get; private set; }

        /// <summary>
        /// A new serializer is created on each call, so the object keeps no serializer state
        /// between Serialize and Deserialize.
        /// </summary>
        public override byte[] Serialize()
        {
            var serializer = new MsgPackSerializer();
            return serializer.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            var serializer = new MsgPackSerializer();
            Response = serializer.Deserialize<LANRIVEX.Api.ArenaChangeQueueStateResponse>(bytes);
        }

        public LANRIVEX.Api.ArenaChangeQueueStateResponse ApiResponse
        {
            get
            {
                return (LANRIVEX.Api.ArenaChangeQueueStateResponse)Response;
            }
        }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }
}
