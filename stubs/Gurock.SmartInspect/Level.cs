// Stand-in for the SmartInspect logger (Gurock.SmartInspect), which no package registry serves: only the members this project calls.
namespace Gurock.SmartInspect
{
    /// <summary>
    /// Severity of a log line, from least to most severe; Control marks commands such as ClearAll.
    /// </summary>
    public enum Level
    {
        Debug,
        Verbose,
        Message,
        Warning,
        Error,
        Fatal,
        Control
    }
}
