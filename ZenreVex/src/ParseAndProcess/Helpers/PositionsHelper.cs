using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Live;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Helpers
{
	/// <summary>
	/// Positions from the dealer's seat. Seats are taken clockwise from the one after the dealer:
	/// heads-up the other player is BB and the dealer SB; otherwise SB, BB, the straddle when there
	/// is one, then the rest counted back from the last seat: BTN, CO, MP2, MP1, MP, UTG2, UTG1, UTG.
	/// </summary>
	public static class PositionsHelper
	{
		public static void FillPositions(List<PlayerStateLive> players, int dealerSeatNmb, bool hasStraddle, int tableSize)
		{
			var positions = GetPositions(players.Select(x => x.PlayerInfo.SeatNmb).ToList(), dealerSeatNmb, hasStraddle, tableSize);
			foreach (var player in players)
				player.PlayerInfo.Position = positions[player.PlayerInfo.SeatNmb];
		}

		/// <summary>Seat number to position; more than 10 seats throws.</summary>
		public static Dictionary<int, Positions> GetPositions(IList<int> seats, int dealerSeatNmb, bool hasStraddle, int tableSize)
		{
			if (seats.Count > 10)
				throw new ArgumentException($"{seats.Count} players can't get positions");

			var size = Math.Max(tableSize, seats.Count == 0 ? 0 : seats.Max());
			var order = seats.OrderBy(x => ((x - dealerSeatNmb - 1) % size + size) % size).ToList();
			var result = new Dictionary<int, Positions>();

			if (order.Count == 2)
			{
				result[order[0]] = Positions.BB;
				result[order[1]] = Positions.SB;
				return result;
			}

			var first = 0;
			if (order.Count > 0)
				result[order[first++]] = Positions.SB;
			if (order.Count > 1)
				result[order[first++]] = Positions.BB;
			if (hasStraddle && order.Count > 2)
				result[order[first++]] = Positions.Straddle;

			for (int i = first; i < order.Count; i++)
				result[order[i]] = (Positions)((int)Positions.BTN << (order.Count - 1 - i));

			return result;
		}
	}
}
