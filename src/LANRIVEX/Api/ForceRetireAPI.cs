/*
 * Calls battle/force_retire with no request body, since Serialize returns null. Deserialize
 * decodes the MessagePack reply into a ForceRetireResponse whose data class is empty.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class ApiForceRetire : ApiBase
    {
        public ApiForceRetire()
        {
            Url = "battle/force_retire";

            IsMsgPack = true;
        }

        public override byte[] Serialize()
        {
            // The class holds no request, so null is returned in place of bytes.
            return null;
        }

        public override void Deserialize(byte[] bytes)
        {
            var s = new MsgPackSerializer();

            Response = s.Deserialize<ForceRetireResponse>(bytes);
        }

        public ForceRetireResponse ApiResponse
        {
            get
            {
                // Throws InvalidCastException if Response holds another type; gives null if
                // Response is null.
                return (ForceRetireResponse)Response;
            }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }

    /// <summary>
    /// Declares no members, so no data fields are read from the response key.
    /// </summary>
    [Serializable]
    public class ForceRetireResponseData
    {
    }

    [Serializable]
    public class ForceRetireResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public ForceRetireResponseData Value { get; set; }
    }
}
