/*
 * Loads the friend list with no request body, since Serialize returns null. Deserialize decodes
 * the MessagePack reply into a FriendshipListResponse whose data holds a list of Friend under the
 * key friends.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class ApiFriendshipList : ApiBase
    {
        public ApiFriendshipList()
        {
            Url = "friendship/list";

            IsMsgPack = true;
        }

        public override byte[] Serialize()
        {
            return null;
        }

        public override void Deserialize(byte[] bytes)
        {
            var s = new MsgPackSerializer();

            // Overwrites Response, so a second decode replaces the list seen through ApiResponse.
            Response = s.Deserialize<FriendshipListResponse>(bytes);
        }

        public FriendshipListResponse ApiResponse
        {
            get
            {
                // The cast throws InvalidCastException if Response holds another type.
                return (FriendshipListResponse)Response;
            }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }

    [Serializable]
    public class FriendshipListResponseData
    {
        /// <summary>
        /// Uses the key friends, while the received and requested list replies use users for the
        /// same Friend type.
        /// </summary>
        [SerializeInfo("friends", false)]
        public List<Friend> Friends { get; set; }
    }

    [Serializable]
    public class FriendshipListResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public FriendshipListResponseData Value { get; set; }
    }
}
