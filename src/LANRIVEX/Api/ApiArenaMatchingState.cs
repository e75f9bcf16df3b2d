/*
 * Wraps arena/matching_state, which sends no body, so Serialize returns null. The MessagePack
 * reply becomes an ArenaMatchingStateResponse holding the queue information, stored in Response
 * and returned typed by ApiResponse.
 */
using System.Collections.Generic;

using Belterio.Serialization;

namespace LANRIVEX.Api
{
    public class ApiArenaMatchingState : LANRIVEX.Api.ApiBase
    {
        public ApiArenaMatchingState() : base()
        {
            Url = "arena/matching_state";

            IsMsgPack = true;
        }

        public override byte[] Serialize()
        {
            return null;
        }

        public override void Deserialize(byte[] bytes)
        {
            var serializer = new MsgPackSerializer();
            Response = serializer.Deserialize<LANRIVEX.Api.ArenaMatchingStateResponse>(bytes);
        }

        public LANRIVEX.Api.ArenaMatchingStateResponse ApiResponse
        {
            get
            {
                return (LANRIVEX.Api.ArenaMatchingStateResponse)Response;
            }
        }

        /// <summary>
        /// Takes nothing from the dictionary.
        /// </summary>
        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }
}
