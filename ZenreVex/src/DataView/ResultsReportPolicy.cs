/*
 * Groups report hands by the game type that ReportGameType derives from each hand's data.
 */
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public class ResultsReportPolicy : IReportGroupPolicy
    {
        #region Implementation of IReportGroupPolicy

        public object GetGroup(ReportHandData reportHandData)
        {
            return ReportGameType.FromReportHandData(reportHandData);
        }

        #endregion
    }
}
