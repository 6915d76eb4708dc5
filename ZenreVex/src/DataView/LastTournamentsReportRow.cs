/*
 * Holds one tournament's row for a last-tournaments report, with its info, player summary, type
 * and net winnings, and selects that tournament's hands from a player's data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	public class LastTournamentsReportRow
	{
		public TournamentInfo TournamentInfo
		{
			get;
			set;
		}

		public PlayerTournamentSummary Summary
		{
			get;
			set;
		}

		public TournamentType Type
		{
			get;
			set;
		}

		public double NetWon
		{
			get;
			set;
		}

		public IEnumerable<ReportHandData> GetReportHandDatas(IEnumerable<ReportHandData> playerReportData)
		{
			// The filter runs lazily, so TournamentInfo is read at enumeration and must be set by
			// then.
			return playerReportData.Where(a => a.TournamentId == TournamentInfo.Id);
		}
	}
}
