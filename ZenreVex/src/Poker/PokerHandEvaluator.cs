using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Poker
{
    public static class PokerHandEvaluator
    {
        /// <summary>
        /// One bit per card of the deck: 13 bits per suit, rank 2 in the lowest bit of its suit.
        /// </summary>
        public static ulong GetHoldemHandCardNum(int rank, Suits suit) => 1UL << ((int) suit * 13 + rank - 2);

        /// <summary>The card's bit; a suitless card has none.</summary>
        public static ulong ToHoldemHandCardMask(Card card) => card.Mask;

        /// <summary>
        /// The best five-card hand that any five of the cards make (hold'em: two hole cards and the
        /// board). With fewer than five cards they are evaluated as they are.
        /// </summary>
        public static PokerHand Evaluate(List<Card> cards)
        {
            if (cards.Count <= 5)
                return EvaluateFive(cards);
            return Combinations(cards, 5).Select(EvaluateFive).Max();
        }

        /// <summary>Omaha: the best hand of exactly two pocket cards and exactly three board cards.</summary>
        public static PokerHand EvaluateOmaha(List<Card> pocketCards, List<Card> boardCards)
        {
            if (pocketCards.Count < 2 || boardCards.Count < 3)
                throw new ArgumentException("Omaha hand needs two pocket and three board cards");
            return (from pocket in Combinations(pocketCards, 2)
                    from board in Combinations(boardCards, 3)
                    select EvaluateFive(pocket.Concat(board).ToList())).Max();
        }

        private static IEnumerable<List<Card>> Combinations(List<Card> cards, int count, int start = 0)
        {
            if (count == 0)
            {
                yield return new List<Card>();
                yield break;
            }
            for (int i = start; i <= cards.Count - count; i++)
                foreach (var rest in Combinations(cards, count - 1, i + 1))
                {
                    rest.Insert(0, cards[i]);
                    yield return rest;
                }
        }

        private static PokerHand EvaluateFive(List<Card> cards)
        {
            // Groups of equal rank, biggest group first, then higher rank first.
            var groups = cards.GroupBy(c => c.Rank).OrderByDescending(g => g.Count()).ThenByDescending(g => g.Key).ToList();
            var ordered = groups.SelectMany(g => g).ToList();
            var ranks = groups.Select(g => g.Key).ToList();

            bool isFlush = cards.Count == 5 && cards.All(c => c.Suit == cards[0].Suit);
            int straightTop = 0;
            if (cards.Count == 5 && groups.Count == 5)
            {
                if (ranks[0] - ranks[4] == 4)
                    straightTop = ranks[0];
                else if (ranks[0] == 14 && ranks[1] == 5)
                {
                    // The wheel: the ace plays low.
                    straightTop = 5;
                    ordered.Add(ordered[0]);
                    ordered.RemoveAt(0);
                }
            }

            if (straightTop > 0)
                return new PokerHand(isFlush ? PokerHands.StraightFlush : PokerHands.Straight, ordered, new List<int> { straightTop });
            if (isFlush)
                return new PokerHand(PokerHands.Flush, ordered, ranks);

            PokerHands type;
            var counts = groups.Select(g => g.Count()).ToList();
            if (counts[0] == 4)
                type = PokerHands.FourOfAKind;
            else if (counts[0] == 3)
                type = counts.Count > 1 && counts[1] == 2 ? PokerHands.FullHouse : PokerHands.ThreeOfAKind;
            else if (counts[0] == 2)
                type = counts.Count > 1 && counts[1] == 2 ? PokerHands.TwoPairs : PokerHands.Pair;
            else
                type = PokerHands.HighCard;
            return new PokerHand(type, ordered, ranks);
        }
    }
}
