using System;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Maps side software to its poker room and to a short tag for the log.
    /// </summary>
    public static class SideSoftwareExtensions
    {
        /// <summary>
        /// Captions read the table window and send amounts in cents and window handles in hex.
        /// </summary>
        public static bool IsCaption(this SideSoftware sideSoftware) =>
            sideSoftware == SideSoftware.PartyCaption || sideSoftware == SideSoftware.PacificCaption || sideSoftware == SideSoftware.FullTiltCaption;

        /// <summary>
        /// Several side programs share one room. An unlisted value throws, so a new SideSoftware
        /// member needs a case here.
        /// </summary>
        public static Rooms ToRoom(this SideSoftware sideSoftware)
        {
            switch (sideSoftware)
            {
                case SideSoftware.PokerStars:
                case SideSoftware.PokerStars13:
                case SideSoftware.PokerStarsEu:
                    return Rooms.PokerStars;
                case SideSoftware.PartyPoker:
                case SideSoftware.PartyCaption:
                    return Rooms.PartyPoker;
                case SideSoftware.PacificCaption:
                    return Rooms.Pacific;
                case SideSoftware.FullTiltCaption:
                    return Rooms.FullTilt;
                case SideSoftware.IPoker:
                case SideSoftware.IPokerTools:
                    return Rooms.IPoker;
                case SideSoftware.WPN:
                case SideSoftware.WPNTools:
                case SideSoftware.ACR:
                    return Rooms.WinningPokerNetwork;
                case SideSoftware.Winamax:
                    return Rooms.Winamax;
                case SideSoftware.Betfair:
                    return Rooms.Betfair;
                case SideSoftware.CoinPoker:
                    return Rooms.CoinPoker;
                case SideSoftware.Wsop:
                    return Rooms.Wsop;
                case SideSoftware.OngameTexas:
                    return Rooms.Ongame;
                default:
                    throw new ArgumentOutOfRangeException(nameof(sideSoftware), sideSoftware, null);
            }
        }

        /// <summary>Short tag for the log.</summary>
        public static string ToAbbr(this SideSoftware sideSoftware)
        {
            switch (sideSoftware)
            {
                case SideSoftware.PokerStars: return "PS";
                case SideSoftware.PokerStars13: return "PS13";
                case SideSoftware.PokerStarsEu: return "PSEU";
                case SideSoftware.PartyPoker: return "PP";
                case SideSoftware.PartyCaption: return "PPC";
                case SideSoftware.PacificCaption: return "888C";
                case SideSoftware.FullTiltCaption: return "FTC";
                case SideSoftware.IPoker: return "IP";
                case SideSoftware.IPokerTools: return "IPT";
                case SideSoftware.WPNTools: return "WPNT";
                case SideSoftware.Winamax: return "WMX";
                case SideSoftware.Betfair: return "BF";
                case SideSoftware.CoinPoker: return "CP";
                case SideSoftware.OngameTexas: return "OG";
                // Values without a case use their upper-cased name: WPN gives "WPN", ACR gives
                // "ACR" and Wsop gives "WSOP".
                default: return sideSoftware.ToString().ToUpper();
            }
        }
    }
}
