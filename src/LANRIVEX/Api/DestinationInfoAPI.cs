/*
 * Calls destination/info with a version string and a platform string packed by MessagePack.
 * Deserialize decodes a reply holding an API URL and an asset bundle URL. The reply exposes each
 * URL twice: a nullable form filled from its key and a read-only form that never returns null.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class ApiDestinationInfo : ApiBase
    {
        public ApiDestinationInfo(DestinationInfoRequest request)
        {
            Request = request;

            Url = "destination/info";

            IsMsgPack = true;
        }

        public DestinationInfoRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            var s = new MsgPackSerializer();

            return s.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            var s = new MsgPackSerializer();

            Response = s.Deserialize<DestinationInfoResponse>(bytes);
        }

        public DestinationInfoResponse ApiResponse
        {
            get
            {
                // The cast throws InvalidCastException if Response holds another type.
                return (DestinationInfoResponse)Response;
            }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }

    [Serializable]
    public class DestinationInfoRequest
    {
        /// <summary>
        /// Both request fields are plain strings with no default, so an unset one stays null in the
        /// request object.
        /// </summary>
        [SerializeInfo("version", false)]
        public string Version { get; set; }

        [SerializeInfo("platform", false)]
        public string Platform { get; set; }
    }

    [Serializable]
    public class DestinationInfoResponseData
    {
        /// <summary>
        /// Only this property and AssetBundleUrlNullable carry SerializeInfo attributes, so these
        /// are the members mapped to the payload keys.
        /// </summary>
        [SerializeInfo("api_url", false)]
        public string ApiUrlNullable { get; set; }

        /// <summary>
        /// Returns string.Empty when ApiUrlNullable is null; otherwise it returns the decoded
        /// string unchanged.
        /// </summary>
        public string ApiUrl { get { return ApiUrlNullable ?? string.Empty; } }

        [SerializeInfo("asset_bundle_url", false)]
        public string AssetBundleUrlNullable { get; set; }

        /// <summary>
        /// Uses the same null fallback as ApiUrl, but reads AssetBundleUrlNullable.
        /// </summary>
        public string AssetBundleUrl { get { return AssetBundleUrlNullable ?? string.Empty; } }
    }

    [Serializable]
    public class DestinationInfoResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public DestinationInfoResponseData Value { get; set; }
    }
}
