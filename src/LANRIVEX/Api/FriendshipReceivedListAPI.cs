/*
 * Calls friendship/received_list with no request body, since Serialize returns null. Deserialize
 * decodes the MessagePack reply into a FriendshipReceivedListResponse whose data holds a list of
 * Friend under the key users.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class ApiFriendshipReceivedList : ApiBase
    {
        public ApiFriendshipReceivedList()
        {
            Url = "friendship/received_list";

            IsMsgPack = true;
        }

        public override byte[] Serialize()
        {
            // The class holds no request, so null is returned rather than packed bytes.
            return null;
        }

        public override void Deserialize(byte[] bytes)
        {
            var s = new MsgPackSerializer();

            Response = s.Deserialize<FriendshipReceivedListResponse>(bytes);
        }

        public FriendshipReceivedListResponse ApiResponse
        {
            get
            {
                // Throws InvalidCastException if Response holds anything other than a
                // FriendshipReceivedListResponse.
                return (FriendshipReceivedListResponse)Response;
            }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }

    [Serializable]
    public class FriendshipReceivedListResponseData
    {
        /// <summary>
        /// Reuses the Friend type from the friend list, but reads it from the key users instead of
        /// friends.
        /// </summary>
        [SerializeInfo("users", false)]
        public List<Friend> Users { get; set; }
    }

    [Serializable]
    public class FriendshipReceivedListResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public FriendshipReceivedListResponseData Value { get; set; }
    }
}
