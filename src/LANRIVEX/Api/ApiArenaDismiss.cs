/*
 * Wraps the arena/dismiss call, which has no request body, so Serialize returns null. Deserialize
 * turns the MessagePack reply into an ArenaDismissResponse and stores it in Response, which
 * ApiResponse returns typed.
 */
using System.Collections.Generic;

using Belterio.Serialization;

namespace LANRIVEX.Api
{
    public class ApiArenaDismiss : LANRIVEX.Api.ApiBase
    {
        public ApiArenaDismiss() : base()
        {
            Url = "arena/dismiss";

            IsMsgPack = true;
        }

        /// <summary>
        /// Null stands for an empty body, since the endpoint takes no parameters.
        /// </summary>
        public override byte[] Serialize()
        {
            return null;
        }

        public override void Deserialize(byte[] bytes)
        {
            var serializer = new MsgPackSerializer();
            Response = serializer.Deserialize<LANRIVEX.Api.ArenaDismissResponse>(bytes);
        }

        public LANRIVEX.Api.ArenaDismissResponse ApiResponse
        {
            get
            {
                return (LANRIVEX.Api.ArenaDismissResponse)Response;
            }
        }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }
}
