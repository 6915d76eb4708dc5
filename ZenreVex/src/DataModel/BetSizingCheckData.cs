using ZenreVex.Model;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// How one bet sizing option of a filter met the hit action.
    /// </summary>
    public class BetSizingCheckData
    {
        /// <summary>The option's IdShort.</summary>
        public int Id;
        public bool Case;
        public bool Opp;
        public BetSizingOption BetSizingOption;
    }
}
