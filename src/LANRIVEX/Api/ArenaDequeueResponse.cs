/*
 * Reply for leaving an arena queue. The payload under "response" declares no fields, so its
 * presence is all it carries.
 */
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [System.Serializable]
    public class ArenaDequeueResponseData
    {
        public ArenaDequeueResponseData()
        {
        }
    }

    [System.Serializable]
    public class ArenaDequeueResponse : LANRIVEX.Api.ApiResponseBase
    {
        public ArenaDequeueResponse()
        {
        }

        [SerializeInfo("response", true)]
        public LANRIVEX.Api.ArenaDequeueResponseData Value { get; set; }
    }
}
