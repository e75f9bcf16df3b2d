namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;

    /// <summary>
    /// Wraps the server payload under the "response" key; the second SerializeInfo argument marks
    /// it differently from the plain data fields.
    /// </summary>
    [Serializable]
    public class CharacterChangeLeaderResponse : ApiResponseBase
    {
        /// <summary>
        /// Holds the decoded body for a leader change; the caller reads it once the call has come
        /// back.
        /// </summary>
        [SerializeInfo("response", true)]
        public CharacterChangeLeaderResponseData Value { get; set; }
    }
}
