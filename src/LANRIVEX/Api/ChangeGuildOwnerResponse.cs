/*
 * Defines the guild owner change request and reply: the request names a member by one friend code,
 * and the reply wraps a field-less data class under "response".
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class ChangeGuildOwnerRequest
    {
        public ChangeGuildOwnerRequest()
        {
        }

        /// <summary>
        /// Null on a new request; whatever string is set goes to the serializer unchecked.
        /// </summary>
        [SerializeInfo( "friend_code", false )]  // serialize/deserialize info
        public string FriendCode
        {
            get;
            set;
        }
    }

    [Serializable]
    public class ChangeGuildOwnerResponseData
    {
        public ChangeGuildOwnerResponseData()
        {
        }
    }

    [Serializable]
    public class ChangeGuildOwnerResponse : ApiResponseBase
    {
        public ChangeGuildOwnerResponse()
        {
        }

        [SerializeInfo( "response", true )]  // serialize/deserialize info
        public ChangeGuildOwnerResponseData Value
        {
            get;
            set;
        }
    }
}
