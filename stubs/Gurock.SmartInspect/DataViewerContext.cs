// Stand-in for the SmartInspect logger (Gurock.SmartInspect), which no package registry serves: only the members this project calls.
namespace Gurock.SmartInspect
{
    /// <summary>
    /// Plain text for Session.LogCustomContext.
    /// </summary>
    public class DataViewerContext : ViewerContext
    {
        public void AppendText(string text)
        {
            Text.Append(text);
        }

        public void AppendLine(string line)
        {
            Text.AppendLine(line);
        }
    }
}
