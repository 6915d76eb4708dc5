using ZenreVex.Common;
using ZenreVex.Hud;

namespace ZenreVex.Poker
{
    /// <summary>
    /// Poker rooms, stored by number (0 means no room). RoomsExtensions reads the attributes:
    /// name, abbreviation (the "ABBR_" prefix of converted table names), table window class,
    /// support, own injection, hand-history converters and the side software that feeds the room.
    /// </summary>
    public enum Rooms
    {
        /// <summary>
        /// Rooms are stored by number, so keep existing values and append new rooms. Abbreviations
        /// must be unique because RoomsHelper keys a dictionary on them.
        /// </summary>
        [Name("PokerStars"), Abbreviation("PS"), ClassName("PokerStarsTableFrameClass"), Supported, OwnInjection,
         SideSoftware(SideSoftware.PokerStars, SideSoftware.PokerStars13, SideSoftware.PokerStarsEu)]
        PokerStars = 1,

        /// <summary>
        /// "#32770" is shared with WinningPokerNetwork and Ongame, so the window class alone
        /// doesn't identify the room.
        /// </summary>
        [Name("PartyPoker"), Abbreviation("PP"), ClassName("#32770"), Supported,
         SideSoftware(SideSoftware.PartyCaption, SideSoftware.PartyPoker)]
        PartyPoker = 2,

        [Name("888poker"), Abbreviation("888"), ClassName("Qt5152QWindowIcon"), Supported,
         SideSoftware(SideSoftware.PacificCaption)]
        Pacific = 3,

        [Name("Full Tilt"), Abbreviation("FT"), ClassName("QWidget"),
         SideSoftware(SideSoftware.FullTiltCaption)]
        FullTilt = 4,

        [Name("iPoker"), Abbreviation("IP"), ClassName("PTIODEVICE"), Supported, OwnInjection,
         HhConverters(HhConverters.PlanetConverter, HhConverters.KingsConverter),
         SideSoftware(SideSoftware.IPoker, SideSoftware.IPokerTools)]
        IPoker = 5,

        [Name("Winning Poker Network"), Abbreviation("WPN"), ClassName("#32770"), Supported, OwnInjection,
         HhConverters(HhConverters.PlanetConverter, HhConverters.KingsConverter),
         SideSoftware(SideSoftware.WPN, SideSoftware.ACR, SideSoftware.WPNTools)]
        WinningPokerNetwork = 6,

        /// <summary>
        /// Winamax, Betfair, CoinPoker and Wsop share "Qt5QWindowIcon" and need more than the class
        /// to tell apart.
        /// </summary>
        [Name("Winamax"), Abbreviation("WMX"), ClassName("Qt5QWindowIcon"), Supported, OwnInjection,
         SideSoftware(SideSoftware.Winamax)]
        Winamax = 7,

        [Name("Betfair"), Abbreviation("BF"), ClassName("Qt5QWindowIcon"), OwnInjection,
         SideSoftware(SideSoftware.Betfair)]
        Betfair = 8,

        [Name("CoinPoker"), Abbreviation("CP"), ClassName("Qt5QWindowIcon"), OwnInjection,
         SideSoftware(SideSoftware.CoinPoker)]
        CoinPoker = 9,

        [Name("WSOP"), Abbreviation("WSOP"), ClassName("Qt5QWindowIcon"), OwnInjection,
         SideSoftware(SideSoftware.Wsop)]
        Wsop = 10,

        [Name("Ongame"), Abbreviation("OG"), ClassName("#32770"), OwnInjection,
         SideSoftware(SideSoftware.OngameTexas)]
        Ongame = 11,

        /// <summary>
        /// PokerMaster has no ClassName or SideSoftware attributes, unlike every other room.
        /// </summary>
        [Name("PokerMaster"), Abbreviation("PM"), Supported]
        PokerMaster = 12
    }
}
