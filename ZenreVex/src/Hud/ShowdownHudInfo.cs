using System.Collections.Generic;
using System.Linq;
using ZenreVex.Hud.Entities;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// The last showdown at a table, shown over the next hand: the board and the cards each player
    /// showed.
    /// </summary>
    public class ShowdownHudInfo
    {
        public Hand Hand;
        public Board Board;
        public List<ShowdownSeatHudInfo> SeatInfos = new List<ShowdownSeatHudInfo>();

        /// <summary>The hero's cards are not repeated. Null when no other player's cards were shown.</summary>
        public static ShowdownHudInfo FromHand(Hand hand)
        {
            var seatInfos = hand.Players.Where(x => x.IsCardsKnown && !x.IsHero).Select(ShowdownSeatHudInfo.FromPlayer).ToList();
            if (seatInfos.Count == 0)
                return null;

            return new ShowdownHudInfo
            {
                Hand = hand,
                Board = string.IsNullOrEmpty(hand.Board) ? null : new Board(hand.Board),
                SeatInfos = seatInfos
            };
        }
    }
}
