/*
 * Wraps the area/info call, which sends no request body, so Serialize returns null. Deserialize
 * parses the MessagePack reply into an AreaInfoResponse and stores it in Response for ApiResponse
 * to cast back.
 */
using System.Collections.Generic;

using Belterio.Serialization;

namespace LANRIVEX.Api
{
    public class ApiAreaInfo : LANRIVEX.Api.ApiBase
    {
        public ApiAreaInfo() : base()
        {
            Url = "area/info";

            IsMsgPack = true;
        }

        public override byte[] Serialize()
        {
            return null;
        }

        public override void Deserialize(byte[] bytes)
        {
            var serializer = new MsgPackSerializer();
            Response = serializer.Deserialize<LANRIVEX.Api.AreaInfoResponse>(bytes);
        }

        public LANRIVEX.Api.AreaInfoResponse ApiResponse
        {
            get
            {
                return (LANRIVEX.Api.AreaInfoResponse)Response;
            }
        }

        /// <summary>
        /// Reads nothing from the dictionary.
        /// </summary>
        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }
}
