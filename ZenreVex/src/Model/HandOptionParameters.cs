namespace ZenreVex.Model
{
    /// <summary>
    /// Keys of Filter.HandOptions: *Left/*Right range ends, flags (1 = true), PlayersPosition (a
    /// Positions value). MaxBB / MaxBuyIn, which LockConfig writes into packed filters, are the
    /// right ends of the hidden BB and buy-in ranges.
    /// </summary>
    public enum HandOptionParameters
    {
        BBLeft, BBRight,
        ChipsumLeft, ChipsumRight,
        PlayersInHandLeft, PlayersInHandRight,
        AnteLeft, AnteRight,
        BBHiddenRight,
        BuyInHiddenRight,
        HeroOnBb,
        HeroOnSB,
        HeroOnSBOrBB,
        HeroOnStraddle,
        FishOnBB,
        FishOnSB,
        FishOnSBorBB,
        RegsOnBlinds,
        SomebodyPostedBlindsOutOfQueue,
        HasStraddle,
        HasNoStraddle,
        IsFishOnStraddle,
        IsRegOnStraddle,
        IsZoom,
        IsOmaha,
        IsHoldem,
        PlayersPosition,

        MaxBB = BBHiddenRight,
        MaxBuyIn = BuyInHiddenRight,
    }
}
