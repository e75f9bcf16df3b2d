/*
 * Loads constant lists. No request body is built, since Serialize returns null. Deserialize
 * decodes the MessagePack reply into a ConstantListResponse carrying two lists, one of
 * ConstantString and one of ConstantInteger.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class ApiConstantList : ApiBase
    {
        public ApiConstantList()
        {
            Url = "constant/list";

            IsMsgPack = true;
        }

        public override byte[] Serialize()
        {
            return null;
        }

        public override void Deserialize(byte[] bytes)
        {
            var s = new MsgPackSerializer();

            // Response holds this ConstantListResponse until another Deserialize call replaces it.
            Response = s.Deserialize<ConstantListResponse>(bytes);
        }

        public ConstantListResponse ApiResponse
        {
            get
            {
                // The cast throws InvalidCastException if Response holds another type.
                return (ConstantListResponse)Response;
            }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }

    [Serializable]
    public class ConstantListResponseData
    {
        /// <summary>
        /// Strings and Integers are separate lists under their own keys, so a lookup must use the
        /// list that matches the constant's value type.
        /// </summary>
        [SerializeInfo("strings", false)]
        public List<ConstantString> Strings { get; set; }

        [SerializeInfo("integers", false)]
        public List<ConstantInteger> Integers { get; set; }
    }

    [Serializable]
    public class ConstantListResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public ConstantListResponseData Value { get; set; }
    }
}
