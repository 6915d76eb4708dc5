namespace ZenreVex.Poker
{
    /// <summary>
    /// The declared order is not the sort order; ToRank gives that.
    /// </summary>
    public enum Suits
    {
        Spades,
        Hearts,
        Diamonds,
        Clubs
    }
}
