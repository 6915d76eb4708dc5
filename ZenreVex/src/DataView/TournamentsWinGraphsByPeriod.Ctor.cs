using System.Collections.Generic;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
	public partial class TournamentsWinGraphsByPeriod
	{
		/// <summary>
		/// Splits the player's tournaments and tournament hands into the periods and adds a tab per
		/// period that has tournaments.
		/// </summary>
		public TournamentsWinGraphsByPeriod(PlayerReportData playerReportData)
		{
			_playerReportData = playerReportData;
			oneMonthTourneys = new List<PlayerTournamentSummary>();
			threeMonthTourneys = new List<PlayerTournamentSummary>();
			sixMonthTourneys = new List<PlayerTournamentSummary>();
			allTimeTourneys = new List<PlayerTournamentSummary>();
			oneMonthHands = new List<ReportHandData>();
			threeMonthHands = new List<ReportHandData>();
			sixMonthHands = new List<ReportHandData>();
			allTimeHands = new List<ReportHandData>();
			PlayerReportDataOnReportsLoaded(playerReportData.TournamentSummaries);
			CreateTabItems();
		}
	}
}
