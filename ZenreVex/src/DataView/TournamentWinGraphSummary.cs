/*
 * Accumulates prizes, buy-ins and an average return over tournaments, fed one result per
 * IncrementWinnings call. NetWon and RoiInPercents are computed from the running totals whenever
 * they are read.
 */
namespace ZenreVex.DataView
{
	#region Using Directives

	using System;
	using ZenreVex.Poker;
	using global::Common;

	#endregion

	public class TournamentWinGraphSummary
	{
        #region Properties

        public DateTime DateStarts { get; set; }

		public DateTime DateEnds { get; set; }

		public int TournamentsCount { get; private set; }

		/// <summary>
		/// How many tournaments are averaged into Roi; lower than TournamentsCount when some
		/// buy-ins were zero.
		/// </summary>
		private int roiCount;

		public double Prizes { get; private set; }

		public double BuyIns { get; private set; }

		/// <summary>
		/// A mean of per-tournament ratios, so it can differ from NetWon divided by BuyIns.
		/// </summary>
		public double Roi { get; private set; }

		public double RoiInPercents => (Roi * 100).Rounded(2);

		public double NetWon => Prizes - BuyIns;

		public Currencies Currency { get; set; }

		#endregion

		#region Public methods

		public void IncrementWinnings(double prize, double buyins)
		{
            Prizes += prize;
            BuyIns += buyins;

            // Running mean of (prize - buy-in) / buy-in; zero buy-ins leave it unchanged. E.g. Roi
            // 0.5 over 2, prize 30, buy-in 10: (1 + 2) / 3 = 1.
            if (buyins > 0)
            {
                Roi = (Roi * roiCount + (prize - buyins) / buyins) / (roiCount + 1);
                roiCount++;
            }

            // Counts every tournament, freerolls included.
            TournamentsCount++;
		}

		#endregion
	}
}
