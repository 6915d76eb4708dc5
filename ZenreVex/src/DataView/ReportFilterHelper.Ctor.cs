using Common;
using ZenreVex.Database;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public partial class ReportFilterHelper
    {
        /// <summary>
        /// Hand rules and session length only, as for cash hands.
        /// </summary>
        public ReportFilterHelper()
        {
        }

        /// <summary>
        /// For a report over the player's hands: tournament hands (isTourneyReport) are also checked
        /// against the rebuys range and the tournament rules. A check whose rule takes every hand
        /// (default range or filter) is skipped.
        /// </summary>
        public ReportFilterHelper(ReportFilter filter, PlayerStatisticsData psd, bool isTourneyReport)
        {
            _reportFilter = filter;
            _playerStatisticsData = psd;
            _isAllHands = isTourneyReport;
            _isWithAllHand = filter.ReportHandDataFilter.CurrentSessionLengthMinutes.IsZeroToInf;
            _isWithTotalRebuysCount = filter.IsRebuysRangeDefault;
            _isWithTournamentInfo = filter.TournamentInfoFilter.HitsAllHands();
            _tournamentInfoRepository = Workflow.Get<TournamentInfoRepository>();
        }
    }
}
