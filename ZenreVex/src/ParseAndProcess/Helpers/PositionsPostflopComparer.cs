using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Helpers
{
	/// <summary>
	/// Postflop order: SB, BB, Straddle, then the higher enum values first, BTN last. Heads-up
	/// the BB acts first and the SB (the button) last.
	/// </summary>
	public class PositionsPostflopComparer : IComparer<Positions>
	{
		private readonly int activePlayersCount;

		public PositionsPostflopComparer(int activePlayersCount)
		{
			this.activePlayersCount = activePlayersCount;
		}

		public int Compare(Positions x, Positions y)
		{
			return GetOrder(x).CompareTo(GetOrder(y));
		}

		private int GetOrder(Positions position)
		{
			switch (position)
			{
				case Positions.SB:
					return activePlayersCount == 2 ? 1 : 0;
				case Positions.BB:
					return activePlayersCount == 2 ? 0 : 1;
				case Positions.Straddle:
					return 2;
				default:
					// UTG (512) gives 515 and BTN (4) gives 1023.
					return 3 + (int)Positions.Straddle - (int)position;
			}
		}
	}
}
