// Stand-in for the SmartInspect logger (Gurock.SmartInspect), which no package registry serves: only the members this project calls.
namespace Gurock.SmartInspect
{
    /// <summary>
    /// Key/value pairs in named groups for Session.LogCustomContext: a group is a line "[name]",
    /// each pair a line "key=value".
    /// </summary>
    public class InspectorViewerContext : ViewerContext
    {
        public void StartGroup(string group)
        {
            Text.AppendLine("[" + group + "]");
        }

        public void AppendKeyValue(string key, string value)
        {
            Text.AppendLine(key + "=" + value);
        }
    }
}
