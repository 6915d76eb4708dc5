namespace ConvertFrom2_0Lib.Old
{
    /// <summary>
    /// The 2.0 hand options (keys of Filter.HandOptions), numbered in this order (no first-commit file fixes the
    /// values). They carry over by name, ignoring case (2.0 wrote HeroOnBB).
    /// </summary>
    public enum HandOptionParameters
    {
        BBLeft,
        BBRight,
        AnteLeft,
        AnteRight,
        PlayersInHandLeft,
        PlayersInHandRight,
        IsZoom,
        HeroOnSB,
        HeroOnBB
    }
}
