using Common;
using ZenreVex.Common;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// Starts range research: the stored reports (Config\RangeReport) and the reports table of the
    /// database.
    /// </summary>
    public class RangeResearchModule
    {
        public void Init()
        {
            Workflow.RegisterInstance(new Repository<RangeReport>());
            Workflow.RegisterInstance<IRangeResearchDbService>(new RangeResearchDbService());
            LogSessions.RangeResearch.LogMessage("Range research module initialized");
        }
    }
}
