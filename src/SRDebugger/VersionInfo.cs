/*
 * Holds the debugger's version as a string constant, copied into callers when they are compiled.
 */
namespace SRDebugger
{
    public static class VersionInfo
    {
        public const string Version = "1.4.4";
    }
}
