namespace JalriVo
{
    /// <summary>
    /// Currency of a live hand.
    /// </summary>
    public enum Currency
    {
        USD,
        EUR,
        GBP,
        CNY,
        Point,
        Chip,
        INR
    }
}
