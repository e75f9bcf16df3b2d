/*
 * Five built-in tab choices; SystemInformation is 0, the default value of the type.
 */
namespace SRDebugger
{
    public enum DefaultTabs
    {
        SystemInformation,
        Options,
        Console,
        Profiler,
        BugReporter,
    }
}
