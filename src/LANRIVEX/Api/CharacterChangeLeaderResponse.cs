using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// Sends a job code; zero is sent if it is left unset.
    /// </summary>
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

    /// <summary>
    /// Empty data; the call reports only success.
    /// </summary>
    [Serializable]
    public class CharacterChangeLeaderResponseData
    {
        public CharacterChangeLeaderResponseData()
        {
        }
    }
}
