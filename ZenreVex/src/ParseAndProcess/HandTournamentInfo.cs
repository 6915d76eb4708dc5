using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
	/// <summary>
	/// The tournament a hand is played in.
	/// </summary>
	public class HandTournamentInfo
	{
		public long TournamentId;
		/// <summary>Buy-in without the fee; 0 when unknown (freeroll).</summary>
		public double BuyIn;
		public double Rake;
		public Currencies Currency;

		public double BuyInWithRake => BuyIn + Rake;
	}
}
