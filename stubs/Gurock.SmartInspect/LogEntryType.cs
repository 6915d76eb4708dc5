// Stand-in for the SmartInspect logger (Gurock.SmartInspect), which no package registry serves: only the members this project calls.
namespace Gurock.SmartInspect
{
    /// <summary>
    /// How a viewer shows an entry logged with LogCustomContext; the project uses Text only.
    /// </summary>
    public enum LogEntryType
    {
        Text
    }
}
