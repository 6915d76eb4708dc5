namespace ZenreVex.Hud
{
    /// <summary>
    /// Programs that send live table messages to the main window (WM_COPYDATA), each for one room.
    /// </summary>
    public enum SideSoftware
    {
        PokerStars = 1,
        PokerStars13,
        PokerStarsEu,
        PartyPoker,
        PartyCaption,
        PacificCaption,
        FullTiltCaption,
        IPoker,
        IPokerTools,
        WPN,
        WPNTools,
        ACR,
        Winamax,
        Betfair,
        CoinPoker,
        Wsop,
        OngameTexas
    }
}
