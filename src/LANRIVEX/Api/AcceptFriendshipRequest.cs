/*
 * Request body for accepting a friendship, carrying the friend code under "friend_code".
 */
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [System.Serializable]
    public class AcceptFriendshipRequest
    {
        public AcceptFriendshipRequest()
        {
        }

        [SerializeInfo("friend_code", false)]
        public string FriendCode { get; set; }
    }
}
