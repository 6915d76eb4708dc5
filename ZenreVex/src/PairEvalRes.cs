using ZenreVex.Poker;

namespace ZenreVex
{
    /// <summary>The pair a hand makes; default: no pair.</summary>
    public class PairEvalRes
    {
        public bool IsPair;
        public PairTypes PairType;
        /// <summary>1 for the best kicker still possible, 2 for the next, ...</summary>
        public int KickerIndex;
    }
}
