/*
 * Defines the cancel friendship request and reply: the request sends a list of friend codes, and
 * the reply wraps a field-less data class under "response".
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class CancelFriendshipRequest
    {
        public CancelFriendshipRequest()
        {
        }

        /// <summary>
        /// Holds several codes at once, unlike the single FriendCode of the block and guild owner
        /// requests, and is null on a new request.
        /// </summary>
        [SerializeInfo( "friend_codes", false )]  // serialize/deserialize info
        public List<string> FriendCodes
        {
            get;
            set;
        }
    }

    [Serializable]
    public class CancelFriendshipResponseData
    {
        public CancelFriendshipResponseData()
        {
        }
    }

    [Serializable]
    public class CancelFriendshipResponse : ApiResponseBase
    {
        public CancelFriendshipResponse()
        {
        }

        [SerializeInfo( "response", true )]  // serialize/deserialize info
        public CancelFriendshipResponseData Value
        {
            get;
            set;
        }
    }
}
