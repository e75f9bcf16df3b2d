/*
 * Wraps arena/match. The request carrying a match stage is serialized to MessagePack. The reply is
 * parsed into an ArenaMatchResponse holding queue information, stored in Response and exposed
 * typed through ApiResponse.
 */
using System.Collections.Generic;

using Belterio.Serialization;

namespace LANRIVEX.Api
{
    public class ApiArenaMatch : LANRIVEX.Api.ApiBase
    {
        public ApiArenaMatch(LANRIVEX.Api.ArenaMatchRequest request)
            : base()
        {
            Request = request;

            Url = "arena/match";

            IsMsgPack = true;
        }

        public LANRIVEX.Api.ArenaMatchRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            var serializer = new MsgPackSerializer();
            return serializer.Serialize(Request);
        }

        /// <summary>
        /// Parsing always targets ArenaMatchResponse, so the cast in ApiResponse matches whatever
        /// this method stored.
        /// </summary>
        public override void Deserialize(byte[] bytes)
        {
            var serializer = new MsgPackSerializer();
            Response = serializer.Deserialize<LANRIVEX.Api.ArenaMatchResponse>(bytes);
        }

        public LANRIVEX.Api.ArenaMatchResponse ApiResponse
        {
            get
            {
                return (LANRIVEX.Api.ArenaMatchResponse)Response;
            }
        }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }
}
