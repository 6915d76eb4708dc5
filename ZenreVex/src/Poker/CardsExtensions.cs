/*
 * Static extension helpers for card sequences that count suits, check two-card lists for pairs and
 * shared suits, remove repeated ranks, sort ranks, build a combined bitmask, format cards as text,
 * and take the first board cards. The methods share no state and can be called in any order.
 * Methods that must read their input more than once first copy it into a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Poker
{
    public static class CardsExtensions
    {
        /// <summary>The contains suit nmb.</summary> 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ContainsSuitNmb(this IEnumerable<Card> en, int nmb)
        {
            // Cards whose suit is none of these four are not counted in any tally.
            var cntSpades = 0;
            var cntHearts = 0;
            var cntClubs = 0;
            var cntDiamonds = 0;
            foreach (var card in en)
                if (card.Suit == Suits.Spades)
                    ++cntSpades;
                else if (card.Suit == Suits.Hearts)
                    ++cntHearts;
                else if (card.Suit == Suits.Clubs)
                    ++cntClubs;
                else if (card.Suit == Suits.Diamonds)
                    ++cntDiamonds;
            // True if any suit appears exactly nmb times. For example, with three hearts and two
            // spades, nmb = 3 and nmb = 2 both return true, but nmb = 4 returns false. A value of
            // 0 returns true whenever some suit is missing.
            return cntHearts == nmb || cntClubs == nmb || cntDiamonds == nmb || cntSpades == nmb;
        }

        /// <summary>The get suit str.</summary> 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetSuitStr(this IEnumerable<Card> cards)
        {
            return cards.SortAndAggregateToStr(card => card.Suit.ToAbbreviation());
        }

        /// <summary>The is pair.</summary> 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsPair(this List<Card> listCards)
        {
            // Any count other than exactly two is rejected, so three cards of the same rank still
            // return false.
            if (listCards.Count != 2)
                return false;
            return listCards[0].Rank == listCards[1].Rank;
        }

        /// <summary>The is suit.</summary> 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsSuit(this List<Card> listCards)
        {
            // Only the first two elements are compared. Any further cards are ignored, and a list
            // with fewer than two cards makes the indexer throw.
            return listCards[0].Suit == listCards[1].Suit;
        }

        /// <summary>The all cards different.</summary> 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool AllCardsDifferent(this IEnumerable<Card> cards)
        {
            var list = cards.ToList();
            // Only ranks are compared, so suits do not matter. For example, Ah Ad Ks gives 2
            // distinct ranks against 3 cards, which returns false. An empty input returns true.
            return list.Select(card => card.Rank).Distinct().Count() == list.Count;
        }

        /// <summary>The contains card number.</summary> 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ContainsCardNumber(this IEnumerable<Card> cards, int nmb)
        {
            // Returns true when at least one card has rank nmb.
            return cards.FirstOrDefault(c => c.Rank == nmb) != null;
        }

        /// <summary>The select distict cards.</summary> 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<Card> SelectDistictCards(
            this IEnumerable<Card> cards)
        {
            var list = cards.ToList();
            // For each rank, keeps the first card with that rank in input order. The query is lazy
            // and searches the list again for each rank when it is enumerated.
            return list.Select(card => card.Rank).Distinct()
                .Select(n => list.First(c => c.Rank == n));
        }

        /// <summary>The get card values sorted.</summary> 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<int> GetCardValuesSorted(this IEnumerable<Card> cards)
        {
            // Yields only the ranks, highest first, and keeps any repeated ranks.
            return cards.OrderByDescending(card => card.Rank).Select(card => card.Rank);
        }

        /// <summary>The to holdem hand cards mask.</summary> 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ulong ToHoldemHandCardsMask(this IEnumerable<Card> cards)
        {
            // A null sequence gives the empty mask 0 instead of throwing.
            if (cards == null)
                return 0;

            ulong cardMask = 0;
            // Combines the masks with OR, so a card that appears twice adds nothing the second
            // time.
            foreach (var card in cards)
                cardMask |= PokerHandEvaluator.ToHoldemHandCardMask(card);

            return cardMask;
        }

        /// <summary>The to cards string.</summary> 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToCardsString(this IEnumerable<Card> cards)
        {
            return cards.AggregateToStr(x => x.Abbreviation, null);
        }

        /// <summary>The flop cards.</summary> 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<Card> FlopCards(this IEnumerable<Card> cards)
        {
            // Returns the first three cards in the given order. If there are fewer than three, it
            // returns all of them.
            return cards.Take(3);
        }

        /// <summary>The turn cards.</summary> 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<Card> TurnCards(this IEnumerable<Card> cards)
        {
            // Same as FlopCards, but returns up to the first four cards.
            return cards.Take(4);
        }
    }
}
