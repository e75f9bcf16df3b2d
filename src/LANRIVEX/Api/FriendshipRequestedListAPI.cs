/*
 * Calls friendship/requested_list with no request body, since Serialize returns null. Deserialize
 * decodes the MessagePack reply into a FriendshipRequestedListResponse whose data holds a list of
 * Friend under the key users.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class ApiFriendshipRequestedList : ApiBase
    {
        public ApiFriendshipRequestedList()
        {
            Url = "friendship/requested_list";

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

            Response = s.Deserialize<FriendshipRequestedListResponse>(bytes);
        }

        public FriendshipRequestedListResponse ApiResponse
        {
            get
            {
                // Throws InvalidCastException if Response holds anything other than a
                // FriendshipRequestedListResponse.
                return (FriendshipRequestedListResponse)Response;
            }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }

    [Serializable]
    public class FriendshipRequestedListResponseData
    {
        /// <summary>
        /// Has the same key and element type as the received list data, so both replies decode into
        /// one List of Friend shape.
        /// </summary>
        [SerializeInfo("users", false)]
        public List<Friend> Users { get; set; }
    }

    [Serializable]
    public class FriendshipRequestedListResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public FriendshipRequestedListResponseData Value { get; set; }
    }
}
