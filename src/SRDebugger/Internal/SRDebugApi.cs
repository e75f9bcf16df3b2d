/*
 * Joins constants into the bug-report address: Protocol and host form EndPoint, which the submit
 * path extends.
 */
using UnityEngine;

namespace SRDebugger.Internal
{
    public static class SRDebugApi
    {
        public const string Protocol = "http://";

        public const string EndPoint = Protocol + "srdebugger.stompyrobot.uk";

        public const string BugReportEndPoint = EndPoint + "/report/submit";
    }
}
