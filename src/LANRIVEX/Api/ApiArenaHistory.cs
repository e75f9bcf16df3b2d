/*
 * Wraps arena/history, a call without a request body, so Serialize returns null. The MessagePack
 * reply is parsed into an ArenaHistoryResponse, whose payload lists arena history entries, stored
 * in Response and typed by ApiResponse.
 */
using System.Collections.Generic;

using Belterio.Serialization;

namespace LANRIVEX.Api
{
    public class ApiArenaHistory : LANRIVEX.Api.ApiBase
    {
        public ApiArenaHistory() : base()
        {
            Url = "arena/history";

            IsMsgPack = true;
        }

        public override byte[] Serialize()
        {
            return null;
        }

        /// <summary>
        /// Errors raised while parsing the bytes are not caught here.
        /// </summary>
        public override void Deserialize(byte[] bytes)
        {
            var serializer = new MsgPackSerializer();
            Response = serializer.Deserialize<LANRIVEX.Api.ArenaHistoryResponse>(bytes);
        }

        public LANRIVEX.Api.ArenaHistoryResponse ApiResponse
        {
            get
            {
                return (LANRIVEX.Api.ArenaHistoryResponse)Response;
            }
        }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }
}
