namespace ZenreVex.Hud
{
    /// <summary>
    /// Where the hand that a HUD shows comes from.
    /// </summary>
    public enum HandSources
    {
        /// <summary>A hand being played: poker-client messages, PartyPoker caption, PokerMaster live capture.</summary>
        Dynamic,
        AutoImport,
        Replayer
    }
}
