/*
 * Wraps the arena/list call, which has no request body, so Serialize returns null. Deserialize
 * parses the MessagePack reply into an ArenaListResponse, whose payload is a list of arenas,
 * stored in Response and cast back by ApiResponse.
 */
using System.Collections.Generic;

using Belterio.Serialization;

namespace LANRIVEX.Api
{
    public class ApiArenaList : LANRIVEX.Api.ApiBase
    {
        public ApiArenaList() : base()
        {
            Url = "arena/list";

            IsMsgPack = true;
        }

        public override byte[] Serialize()
        {
            return null;
        }

        public override void Deserialize(byte[] bytes)
        {
            var serializer = new MsgPackSerializer();
            Response = serializer.Deserialize<LANRIVEX.Api.ArenaListResponse>(bytes);
        }

        /// <summary>
        /// Typed view of Response.
        /// </summary>
        public LANRIVEX.Api.ArenaListResponse ApiResponse
        {
            get
            {
                return (LANRIVEX.Api.ArenaListResponse)Response;
            }
        }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }
}
