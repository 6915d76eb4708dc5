namespace ZenreVex.Model
{
    /// <summary>Stats the program builds itself (RequiredStatsBuilder): reactions of the blinds to a button steal.</summary>
    public enum RequiredStats
    {
        FoldToStealBBvsBTN,
        FoldToStealSBvsBTN,
        CallToStealBBvsBTN,
        CallToStealSBvsBTN,
        RaiseToStealBBvsBTN,
        RaiseToStealSBvsBTN
    }
}
