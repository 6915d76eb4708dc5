namespace ZenreVex.ParseAndProcess
{
	/// <summary>One dealt-in player's preflop flags in a light-parsed hand (the players table's base stats).</summary>
	public class PlayerLightParseData
	{
		public string Nickname;
		/// <summary>Called, bet or raised preflop.</summary>
		public bool DidVpip;
		/// <summary>Raised (or bet) preflop.</summary>
		public bool DidPfr;
		/// <summary>Had a preflop decision to make (a big blind in a walk has none).</summary>
		public bool HadVpipOpp;
		/// <summary>First preflop action was a call into an unraised pot.</summary>
		public bool DidLimp;
		/// <summary>First preflop decision came in an unraised pot with something to call.</summary>
		public bool HadLimpOpp;
	}
}
