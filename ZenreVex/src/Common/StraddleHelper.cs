using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
	public static class StraddleHelper
	{
		/// <summary>
		/// Whether player acts after other preflop. The action runs from UTG (the highest Positions flag)
		/// down to the BB (1); a straddle acts after the BB.
		/// </summary>
		public static bool ActsLastPreflop(bool hasStraddle, PlayerInHand player, PlayerInHand other)
		{
			if (hasStraddle && (player.Position == Positions.Straddle || other.Position == Positions.Straddle))
				return player.Position == Positions.Straddle && other.Position != Positions.Straddle;

			return player.Position < other.Position;
		}
	}
}
