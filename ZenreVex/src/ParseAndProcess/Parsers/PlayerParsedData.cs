namespace ZenreVex.ParseAndProcess.Parsers
{
	public class PlayerParsedData
	{
		public int SeatNmb;
		public string Nickname;
		/// <summary>Stack at the start of the hand, before antes and blinds.</summary>
		public double Stacksize;
		public bool IsSittingOut;
		public bool IsHero;
		/// <summary>Hole cards as back-to-back two-char cards ("AhKd"), null if unknown.</summary>
		public string Cards;

		public double PostedAnte;
		/// <summary>The small/big blind of the hand, posted in turn.</summary>
		public bool PostedSmallBlindFirst;
		public bool PostedBigBlindFirst;
		/// <summary>A blind posted out of turn (new or returning player); a small one is dead money.</summary>
		public bool PostedSmallBlindOutOfQueue;
		public bool PostedBigBlindOutOfQueue;
		public bool PostedStraddle;

		/// <summary>Everything collected from the pot(s), rake already off.</summary>
		public double AmountWon;
		/// <summary>Uncalled bet returned to the player.</summary>
		public double ReturnedBet;
		public bool ShowedCards;

		/// <summary>Tournaments: the place the player finished in, when he left in this hand.</summary>
		public int? FinishedPlace;
		/// <summary>Tournaments: what he received on finishing.</summary>
		public double Prize;
		/// <summary>Tournaments: bounties won in this hand.</summary>
		public double Bounty;
	}
}
