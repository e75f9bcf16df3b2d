/*
 * Reply for dismissing an arena. The "response" payload declares no fields of its own, so callers
 * only learn that it arrived.
 */
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [System.Serializable]
    public class ArenaDismissResponseData
    {
        public ArenaDismissResponseData()
        {
        }
    }

    [System.Serializable]
    public class ArenaDismissResponse : LANRIVEX.Api.ApiResponseBase
    {
        public ArenaDismissResponse()
        {
        }

        [SerializeInfo("response", true)]
        public LANRIVEX.Api.ArenaDismissResponseData Value { get; set; }
    }
}
