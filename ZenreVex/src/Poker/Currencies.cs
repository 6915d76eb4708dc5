namespace ZenreVex.Poker
{
    /// <summary>
    /// Every member is non-zero: the zero value stands for a currency that was never set.
    /// </summary>
    public enum Currencies
    {
        Dollar = 1,
        Euro = 2,
        Pound = 3,
        Yuan = 4,
        IndianRupee = 5,
        Points = 6,
        PlayMoney = 7,
        Chips = 8
    }
}
