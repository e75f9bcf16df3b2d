/*
 * Sends a list of feature ids to feature/view, packing FeatureViewRequest with MessagePack.
 * Deserialize decodes a FeatureViewResponse whose data class is empty, so the reply carries no
 * fields of its own.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class ApiFeatureView : ApiBase
    {
        public ApiFeatureView(FeatureViewRequest request)
        {
            Request = request;

            Url = "feature/view";

            IsMsgPack = true;
        }

        public FeatureViewRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            var s = new MsgPackSerializer();

            // Packs the request given to the constructor, since Request cannot be replaced from
            // outside.
            return s.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            var s = new MsgPackSerializer();

            Response = s.Deserialize<FeatureViewResponse>(bytes);
        }

        public FeatureViewResponse ApiResponse
        {
            get
            {
                // The cast throws InvalidCastException if Response holds another type.
                return (FeatureViewResponse)Response;
            }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }

    [Serializable]
    public class FeatureViewRequest
    {
        /// <summary>
        /// A list of ints sent under feature_ids. Nothing in this class removes duplicates or
        /// rejects an empty or null list.
        /// </summary>
        [SerializeInfo("feature_ids", false)]
        public List<int> FeatureIds { get; set; }
    }

    [Serializable]
    public class FeatureViewResponseData
    {
    }

    [Serializable]
    public class FeatureViewResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public FeatureViewResponseData Value { get; set; }
    }
}
