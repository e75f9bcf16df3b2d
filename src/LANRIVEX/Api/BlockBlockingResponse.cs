/*
 * Defines the block request and reply: the request names one user by friend code, and the reply
 * wraps a data class with no fields under "response".
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BlockBlockingRequest
    {
        public BlockBlockingRequest()
        {
        }

        /// <summary>
        /// Holds a single code, and a null value is not replaced by a default here, unlike the
        /// RoomCode getters elsewhere.
        /// </summary>
        [SerializeInfo( "friend_code", false )]  // serialize/deserialize info
        public string FriendCode
        {
            get;
            set;
        }
    }

    [Serializable]
    public class BlockBlockingResponseData
    {
        public BlockBlockingResponseData()
        {
        }
    }

    [Serializable]
    public class BlockBlockingResponse : ApiResponseBase
    {
        public BlockBlockingResponse()
        {
        }

        [SerializeInfo( "response", true )]  // serialize/deserialize info
        public BlockBlockingResponseData Value
        {
            get;
            set;
        }
    }
}
