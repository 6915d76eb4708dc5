using System;
using System.Collections.Generic;
using System.Text;
using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
	/// <summary>
	/// What one hand history says, as read from its text, before any processing.
	/// Amounts are in the hand's currency (chips in tournaments).
	/// </summary>
	public class HandParseResult
	{
		public Rooms Room;
		public long GameNumber;
		public DateTime DatePlayed;
		public string TableName;
		/// <summary>Null when the text does not tell the table size.</summary>
		public int? TableSize;
		public Currencies Currency;

		public bool IsOmaha;
		public bool IsLimit;
		public bool IsPotLimit;
		public bool IsZoom;
		public bool IsTourney;
		/// <summary>Tournament data; set only when IsTourney.</summary>
		public long TournamentId;
		/// <summary>Buy-in without the fee, null when the text has none (freeroll, play chips).</summary>
		public double? TournamentBuyIn;
		public double? TournamentRake;
		public Currencies? TournamentCurrency;

		public double SBAmount;
		public double BBAmount;
		/// <summary>Ante per player; 0 without antes.</summary>
		public double Ante;
		/// <summary>Straddle amount; 0 without a straddle.</summary>
		public double Straddle;
		public bool HasStraddle => Straddle > 0;

		public int ButtonSeatNmb;
		/// <summary>Players in seat order as listed in the text.</summary>
		public List<PlayerParsedData> PlayersParseData = new List<PlayerParsedData>();
		/// <summary>Null when the text does not show whose cards were dealt.</summary>
		public string Heroname;

		/// <summary>Preflop first, then each street reached, in order. Blind/ante posts are not actions:
		/// they are in the PlayerParsedData.Posted* members.</summary>
		public List<StreetParsedData> StreetsParseData = new List<StreetParsedData>();
		/// <summary>Board as back-to-back two-char cards ("AhKd2c"); null preflop-only.</summary>
		public string Board;

		public double Rake;
		/// <summary>Total pot as the text states it (including rake); 0 when not stated (partial hands).</summary>
		public double TotalPot;
		public bool HasShowDown;
		/// <summary>True when the text ends before the hand did (dynamic hands).</summary>
		public bool IsPartial;

		public StringBuilder HH;
		public IList<string> Strokes;

		public PlayerParsedData FindPlayer(string nickname)
		{
			return PlayersParseData.Find(x => x.Nickname == nickname);
		}
	}

	public class StreetParsedData
	{
		public Streets Street;
		/// <summary>All board cards known on this street ("AhKd2c" on the flop); null preflop.</summary>
		public string BoardCards;
		public List<ActionParsedData> Actions = new List<ActionParsedData>();
	}
}
