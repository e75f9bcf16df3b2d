/*
 * Wraps the arena/force_retire call, which sends no body, so Serialize returns null. Deserialize
 * reads the MessagePack reply into an ArenaForceRetireResponse, which ApiResponse casts back out
 * of Response.
 */
using System.Collections.Generic;

using Belterio.Serialization;

namespace LANRIVEX.Api
{
    public class ApiArenaForceRetire : LANRIVEX.Api.ApiBase
    {
        public ApiArenaForceRetire() : base()
        {
            Url = "arena/force_retire";

            IsMsgPack = true;
        }

        public override byte[] Serialize()
        {
            return null;
        }

        /// <summary>
        /// Replaces any earlier Response with the newly parsed one.
        /// </summary>
        public override void Deserialize(byte[] bytes)
        {
            var serializer = new MsgPackSerializer();
            Response = serializer.Deserialize<LANRIVEX.Api.ArenaForceRetireResponse>(bytes);
        }

        public LANRIVEX.Api.ArenaForceRetireResponse ApiResponse
        {
            get
            {
                return (LANRIVEX.Api.ArenaForceRetireResponse)Response;
            }
        }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }
}
