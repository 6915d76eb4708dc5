namespace ZenreVex.Poker
{
    /// <summary>Hand categories in ascending order, so they compare with &lt; and &gt;=.</summary>
    public enum PokerHands
    {
        HighCard,
        Pair,
        TwoPairs,
        ThreeOfAKind,
        Straight,
        Flush,
        FullHouse,
        FourOfAKind,
        StraightFlush
    }
}
