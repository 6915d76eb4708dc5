namespace ZenreVex.Common
{
    /// <summary>Units that stored amounts are kept in; all but Chip are real money.</summary>
    public enum AmountUnits
    {
        USD = 1,
        EUR = 2,
        GBP = 3,
        RMB = 4,
        INR = 5,
        Chip = 6
    }
}
