using System;
using System.Collections.Generic;
using System.Text;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
	/// <summary>
	/// What the manual import stores of a hand: where and when it was played, its text, and each
	/// dealt-in player's preflop base-stat flags.
	/// </summary>
	public class HandLightParseResult
	{
		public Rooms Room;
		public long GameNumber;
		public DateTime? DatePlayed;
		public StringBuilder HH;
		public List<PlayerLightParseData> PlayersParseData = new List<PlayerLightParseData>();
		/// <summary>Set, and nothing else, for a text that can't be parsed or a hand cut off before its end.</summary>
		public HandParsingException Error;
	}
}
