using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
	/// <summary>
	/// One street of a hand: the cards dealt on it and its actions in order. The rest is computed
	/// by Hand.Process.
	/// </summary>
	public class StreetData
	{
		public Streets Street;
		/// <summary>Cards dealt on this street (three on the flop, one later); null preflop.</summary>
		public IEnumerable<Card> StreetBoardCards;
		public List<ActionInHand> Actions = new List<ActionInHand>();

		/// <summary>All board cards known on this street.</summary>
		public IEnumerable<Card> BoardCards;
		/// <summary>The card dealt on the turn or river; null on earlier streets.</summary>
		public Card BoardStreetCard;
		public double InitialPot;
		public double InitialPotInBB;
		/// <summary>Players still able to act when the street starts.</summary>
		public int ActivePlayersCount;
		/// <summary>Players all-in and still in the hand when the street starts.</summary>
		public int PlayersInAllinCount;
	}
}
