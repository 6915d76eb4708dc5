namespace ZenreVex.Poker
{
    /// <summary>
    /// Board length is (int)street*2 and the postflop index is (int)street-2, so the numbers are fixed.
    /// </summary>
    public enum Streets
    {
        Preflop = 2,
        PreFlop = Preflop,
        Flop = 3,
        Turn = 4,
        River = 5
    }
}
