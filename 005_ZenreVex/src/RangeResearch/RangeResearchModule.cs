using ZenreVex.Common;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// Starts range research. What its callers fetch from Workflow (IRangeResearchDbService) is not in
    /// the build yet; the issue that brings the range-research part (src/RangeResearch) in completes it.
    /// </summary>
    public class RangeResearchModule
    {
        public void Init()
        {
            LogSessions.RangeResearch.LogMessage("Range research module initialized");
        }
    }
}
