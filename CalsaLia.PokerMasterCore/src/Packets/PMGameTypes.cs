namespace CalsaLia.PokerMasterCore.Packets
{
    /// <summary>
    /// Members have no explicit values, so they number 0 to 3 in declaration order. Reordering or
    /// inserting changes what stored or sent values mean.
    /// </summary>
    public enum PMGameTypes
    {
        Holdem,
        Omaha,
        HoldemTourney,
        OmahaTourney
    }
}
