using System;
using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Entities
{
	/// <summary>What a tournament summary file says about the tournament.</summary>
	public class TournamentSummaryParseData
	{
		public long TournamentId;
		public Rooms Room;
		public DateTime? StartDate;
		/// <summary>Buy-in plus fee, in Currency.</summary>
		public double BuyInWithRake;
		public Currencies Currency;
		/// <summary>The players listed, by nickname.</summary>
		public Dictionary<string, PlayerTournamentSummaryParseData> PlayersData = new Dictionary<string, PlayerTournamentSummaryParseData>();
	}
}
