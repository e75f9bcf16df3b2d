/*
 * Reply for accepting a friendship. The payload read from the "response" key declares no fields,
 * so its presence is all it carries.
 */
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [System.Serializable]
    public class AcceptFriendshipResponseData
    {
        public AcceptFriendshipResponseData()
        {
        }
    }

    [System.Serializable]
    public class AcceptFriendshipResponse : LANRIVEX.Api.ApiResponseBase
    {
        public AcceptFriendshipResponse()
        {
        }

        [SerializeInfo("response", true)]
        public LANRIVEX.Api.AcceptFriendshipResponseData Value { get; set; }
    }
}
