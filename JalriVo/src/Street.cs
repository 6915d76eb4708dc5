namespace JalriVo
{
    /// <summary>
    /// Ordered: a later street compares greater (LiveHandActions.StreetActions relies on it).
    /// </summary>
    public enum Street
    {
        Preflop,
        Flop,
        Turn,
        River
    }
}
