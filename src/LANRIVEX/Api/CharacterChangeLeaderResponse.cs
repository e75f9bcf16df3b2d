/*
 * Defines the leader change request and reply: the request carries one int job code under
 * "job_code", and the reply wraps a field-less data class under "response".
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [Serializable]
    public class CharacterChangeLeaderRequest
    {
        public CharacterChangeLeaderRequest()
        {
        }

        [SerializeInfo( "job_code", false )]  // serialize/deserialize info
        public int JobCode
        {
            get;
            set;
        }
    }

    [Serializable]
    public class CharacterChangeLeaderResponseData
    {
        public CharacterChangeLeaderResponseData()
        {
        }
    }

    [Serializable]
    public class CharacterChangeLeaderResponse : ApiResponseBase
    {
        /// <summary>
        /// Unlike the other response classes, this one declares no constructor and relies on the
        /// implicit parameterless constructor that C# supplies.
        /// </summary>
        [SerializeInfo("response", true)]
        public CharacterChangeLeaderResponseData Value { get; set; }
    }
}
