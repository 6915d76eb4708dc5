/*
 * A snapshot of a replayed hand at one step: seats, board cards, pot (raw and in big blinds), pot
 * odds, street and the last action taken. A state counts as running twice exactly when it holds a
 * run-it-twice board state. A state that deals board cards shows its cards as text; any other
 * state shows its last action.
 */
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using Common;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Replayer
{
	public class ReplayerHandState
	{
		public int StateIndex { get;set; }
		public List<ReplayerSeatState> Seats;
        public List<Card> BoardCards { get;set; }
        public double Pot { get;set; }
		public double PotInBB { get;set; }
		public double InitialPot { get;set; }
		public double InitialPotInBB { get;set; }
		public PotOdds PotOdds { get;set; }
        public bool IsFinalState { get;set; }
        public bool IsBoardDealingState { get;set; }
		public Streets Street { get;set; }
		public bool IsFirstState { get;set; }
        public ActionInHand LastActionInHand { get;set; }
        public ReplayerRunItTwiceBoardState RunItTwiceBoardState { get; set; } = null;
        public bool IsRunningTwice => RunItTwiceBoardState != null;
        /// <summary>
        /// Returns the first seat whose Nickname matches exactly, or null when none does. Seats
        /// must be set before this is called.
        /// </summary>
        public ReplayerSeatState GetSeatState(string nickname)
		{
			return Seats.FirstOrDefault(x => x.Nickname == nickname);
		}
        public override string ToString()
        {
            // Without a last action this gives null.
            if (!IsBoardDealingState)
                return LastActionInHand?.ToString();
            else return BoardCards.AggregateToStr(x => x.Abbreviation, " ");
        }
    }
}
