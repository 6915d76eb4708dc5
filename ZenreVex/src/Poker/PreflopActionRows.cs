namespace ZenreVex.Poker
{
    /// <summary>
    /// Preflop action sequences; each member's name is its action stamp (see ActionRowsHelper).
    /// </summary>
    public enum PreflopActionRows
    {
        None,
        F, C, CF, CC, CR, CCF, CCC, CCR, CRF, CRC, CRR,
        R, RF, RC, RR, RCF, RCC, RCR, RRF, RRC, RRR,
        X
    }
}
