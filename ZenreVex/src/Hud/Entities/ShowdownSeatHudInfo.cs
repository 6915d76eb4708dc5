/*
 * Holds one seat's showdown data for the HUD: seat number, pocket cards, all-in equity and
 * nickname, copied from a parsed player. Nickname has a private setter, so FromPlayer is how it
 * gets filled.
 */
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud.Entities
{
    public class ShowdownSeatHudInfo
    {
        public int SeatNmb { get; set; }
        public Poker.IPocketCards Cards { get; set; }
        public double? AllinEquity { get; set; }
        public string Nickname { get; private set; }

        public static ShowdownSeatHudInfo FromPlayer(PlayerInHand player)
        {
            // A null player fails fast here, before any property is read.
            if (player == null)
                throw new System.ArgumentNullException("player");

            var si = new ShowdownSeatHudInfo()
            {
                SeatNmb = player.SeatNmb,
                Cards = player.PocketCards,
                AllinEquity = player.WinAllInChance,
                Nickname = player.Nickname
            };
            return si;
        }
    }
}
