using System;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>Groups bet-sizing options by action type and street stage.</summary>
    public struct BetSizingOptionKey : IEquatable<BetSizingOptionKey>
    {
        public ActionTypes ActionType;
        public HandStage HandStage;

        public bool Equals(BetSizingOptionKey other) => ActionType == other.ActionType && HandStage == other.HandStage;

        public override bool Equals(object obj) => obj is BetSizingOptionKey other && Equals(other);

        /// <summary>
        /// * binds tighter than ^: ActionType 1 and HandStage 2 give 1*397 ^ 2 = 399.
        /// </summary>
        public override int GetHashCode() => (int)ActionType * 397 ^ (int)HandStage;
    }
}
