namespace ZenreVex.Poker
{
    /// <summary>Where a one-pair hand stands against the board (PairEvaluate.PairType).</summary>
    public enum PairTypes
    {
        TopPair,
        OverPair,
        MiddlePair,
        PocketMiddlePair,
        LowPair,
        PocketLowPair
    }
}
