using System.Collections.Generic;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    /// <summary>One seat at one replay step.</summary>
    public class ReplayerSeatState
    {
        public string Nickname { get; set; }
        public int SeatNmb { get; set; }
        public Positions Position { get; set; }
        public bool IsDealer { get; set; }
        public bool IsHero { get; set; }
        public double Stack { get; set; }
        public double StackInBB { get; set; }
        /// <summary>What the seat has put in on the current street.</summary>
        public double BetAmount { get; set; }
        public double BetAmountInBB { get; set; }
        public bool IsFolded { get; set; }
        /// <summary>The seat's pocket cards while they are shown, else null.</summary>
        public List<Card> Cards { get; set; }
        /// <summary>The seat's action of this step, null if it did not act in it.</summary>
        public ActionInHand Action { get; set; }
        public double AmountWon { get; set; }

        public ReplayerSeatState Clone()
        {
            var clone = (ReplayerSeatState)MemberwiseClone();
            clone.Action = null;
            return clone;
        }
    }
}
