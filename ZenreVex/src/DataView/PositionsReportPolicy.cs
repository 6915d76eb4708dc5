using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Hands are grouped by the player's position (rows sorted by PositionsReportSorter).
    /// </summary>
    public class PositionsReportPolicy : IReportGroupPolicy
    {
        public object GetGroup(ReportHandData reportHandData)
        {
            return reportHandData.Position;
        }
    }
}
