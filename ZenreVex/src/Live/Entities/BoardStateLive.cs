using System.Collections.Generic;
using System.Linq;
using JalriVo;
using ZenreVex.Poker;

namespace ZenreVex.Live.Entities
{
    /// <summary>
    /// The board of a live hand as dealt so far; null before the flop.
    /// </summary>
    public class BoardStateLive
    {
        public Board Board;

        public void HandleDeal(DealLive dealLive)
        {
            Board = string.IsNullOrEmpty(dealLive.Board) ? null : new Board(dealLive.Board);
        }

        /// <summary>
        /// The cards dealt on the street: three on the flop, one on the turn or river, none
        /// preflop or when the board doesn't reach the street.
        /// </summary>
        public List<Card> GetStreetCards(Streets street)
        {
            var cards = Board?.Cards;

            switch (street)
            {
                case Streets.Flop:
                    return cards?.Count >= 3 ? cards.Take(3).ToList() : null;
                case Streets.Turn:
                    return cards?.Count >= 4 ? cards.Skip(3).Take(1).ToList() : null;
                case Streets.River:
                    return cards?.Count >= 5 ? cards.Skip(4).Take(1).ToList() : null;
                default:
                    return null;
            }
        }

        public void CompareOrThrow(BoardStateLive other)
        {
            var cards = Board?.Cards ?? new List<Card>();
            var otherCards = other.Board?.Cards ?? new List<Card>();

            if (cards.SequenceEqual(otherCards) == false)
                throw new InvalidHandLiveDataException($"Comparing two states has failed: Board [{cards.ToCardsString()}] vs. [{otherCards.ToCardsString()}]");
        }
    }
}
