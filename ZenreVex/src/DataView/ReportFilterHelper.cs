/*
 * Decides, one hand at a time, whether a report hand passes the current ReportFilter, while
 * tracking how long the player's current session has run. ProcessReportHandData first updates the
 * running session length, then applies the hand filter. On the full path it also checks the rebuy
 * range from the player's tournament summaries and the tournament info filter. The session state
 * is carried between calls, so the result for one hand depends on the hands passed before it.
 */
using System;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Database;
using CalsaLia.PokerMasterCore;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Helps to filter report list.
    /// </summary>
    public partial class ReportFilterHelper
    {
        #region Fields

        private readonly bool _isAllHands;
		private readonly PlayerStatisticsData _playerStatisticsData;

		private ReportFilter _reportFilter;

		private bool _isWithAllHand;
		private bool _isWithTournamentInfo;
        private bool _isWithTotalRebuysCount;

        private TournamentInfoRepository _tournamentInfoRepository;

        private TimeSpan _currentSessionLength;
        private DateTime _sessionLengthStarted;

        #endregion

        #region Properties

        public ReportFilter ReportFilter
		{
	        get { return _reportFilter; }
	        set { _reportFilter = value; }
        }

        #endregion

        #region Filter methods

		/// <summary>
		/// Returns true if report hand pass current filter.
		/// </summary>
        public bool ProcessReportHandData(ReportHandData data)
        {
            if (!_isWithAllHand)
            {
                // A gap larger than SessionsHelper.MaxInactiveIntervalInSession starts a new
                // session at zero; otherwise the gap is added. For example, hands at minutes 0, 5
                // and 12, all within the limit, give 5 and then 12 minutes.
                if (data.Date - _sessionLengthStarted > SessionsHelper.MaxInactiveIntervalInSession)
                {
                    _currentSessionLength = TimeSpan.Zero;
                }
                else
                {
                    _currentSessionLength += data.Date - _sessionLengthStarted;
                }

                _sessionLengthStarted = data.Date;
            }

            // On the short path only the hand filter and the session-length range are checked.
            if (!_isAllHands)
                return _reportFilter.ReportHandDataFilter.Hits(data) && (this._isWithAllHand || _reportFilter.ReportHandDataFilter.CurrentSessionLengthMinutes.Contains(_currentSessionLength.TotalMinutes));

            if (!_isWithTotalRebuysCount)
            {
                // A tournament with no summary counts as zero rebuys.
                if (!ReportFilter.RebuysRange.Contains(_playerStatisticsData.TournamentSummaries.GetSummary(data.TournamentId)?.RebuysCount ?? 0)) 
                    return false;
            }

            if (!_isWithTournamentInfo)
            {
                var tournamentInfo = _tournamentInfoRepository.Get(data.TournamentId);

                if (tournamentInfo == null || !_reportFilter.TournamentInfoFilter.Hits(tournamentInfo))
                    return false;
            }

		    if (!ReportFilter.ReportHandDataFilter.Hits(data))
		        return false;

            return _isWithAllHand || _reportFilter.ReportHandDataFilter.CurrentSessionLengthMinutes.Contains(_currentSessionLength.TotalMinutes);
		}

        #endregion
	}
}
