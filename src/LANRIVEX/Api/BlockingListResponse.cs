/*
 * Defines the blocking list reply, which under "response" carries the blocked users as a list of
 * Friend objects.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BlockingListResponseData
    {
        public BlockingListResponseData()
        {
        }

        /// <summary>
        /// Has no initializer, so it is null on a new object until it is set.
        /// </summary>
        [SerializeInfo( "blocking_users", false )]  // serialize/deserialize info
        public List<Friend> BlockingUsers
        {
            get;
            set;
        }
    }

    [Serializable]
    public class BlockingListResponse : ApiResponseBase
    {
        public BlockingListResponse()
        {
        }

        [SerializeInfo( "response", true )]  // serialize/deserialize info
        public BlockingListResponseData Value
        {
            get;
            set;
        }
    }
}
