/*
 * Reports a client error type and message to the "report_client_error" path with MsgPack on.
 * Serialize encodes the ReportClientErrorRequest. Deserialize stores a ReportClientErrorResponse
 * in the inherited Response, and ApiResponse casts it back; the data class itself carries no
 * fields.
 */
using Belterio.Serialization;
using LANRIVEX.Api;
using System;
using System.Collections;

namespace LANRIVEX.Api
{
    public class ApiReportClientError : ApiBase
    {
        public ApiReportClientError(ReportClientErrorRequest request)
        {
            this.Request = request;

            this.Url = "report_client_error";
            this.IsMsgPack = true;
        }
        public ReportClientErrorRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            var serializer = new MsgPackSerializer();
            // Encodes both ErrorType and Message under their keys; a new serializer is made each
            // call.
            return serializer.Serialize(this.Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            var serializer = new MsgPackSerializer();
            this.Response = serializer.Deserialize<ReportClientErrorResponse>(bytes);
        }

        public ReportClientErrorResponse ApiResponse
        {
            // A null Response yields null; a Response of another type throws.
            get { return (ReportClientErrorResponse)this.Response; }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }

    [System.Serializable]
    public class ReportClientErrorRequest
    {
        /// <summary>
        /// Both fields are plain strings with no null fallback.
        /// </summary>
        [SerializeInfo("error_type")]
        public string ErrorType { get; set; }

        [SerializeInfo("message")]
        public string Message { get; set; }
    }

    [System.Serializable]
    public class ReportClientErrorResponseData
    {
    }

    [System.Serializable]
    public class ReportClientErrorResponse : ApiResponseBase
    {
        [SerializeInfo("response", isModel: true)]
        public ReportClientErrorResponseData Value { get; set; }
    }
}
