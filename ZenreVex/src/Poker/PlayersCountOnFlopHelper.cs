/*
 * Buckets a player count on a street into a PlayersCountOnFlop category and throws for negative
 * counts.
 */
using System;
using System.Runtime.CompilerServices;


namespace ZenreVex.Poker
{
	public static class PlayersCountOnFlopHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static PlayersCountOnFlop ToPlayersCountOnFlop(int playersCount)
		{
			switch (playersCount)
			{
				case 0:
					return PlayersCountOnFlop.None;
				// A count of 1 falls into the same Two bucket as heads-up.
				case 1:
				case 2:
					return PlayersCountOnFlop.Two;
				case 3:
					return PlayersCountOnFlop.Three;
				case int x when playersCount > 3:
					return PlayersCountOnFlop.FourOrMore;
				// Only negative counts reach here, since every value from 0 upward matches a case
				// above.
				default:
					throw new InvalidOperationException($"playersCount on street can't be {playersCount}");
			}
		}
	}
}
