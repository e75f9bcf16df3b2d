using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// Common part of every MessagePack response: the error code and message the server sets on
    /// each answer, the cleared-mission notice and the maintenance notice.
    /// </summary>
    [Serializable]
    public class ApiResponseBase
    {
        [SerializeInfo("error_code")]
        public int ErrorCode { get; set; }

        [SerializeInfo("message")]
        public string Message { get; set; }

        [SerializeInfo("notifications", true)]
        public Notifications Notifications { get; set; }

        [SerializeInfo("maintenance", true)]
        public Maintenance Maintenance { get; set; }
    }
}
