using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace ZenreVex.Poker
{
    /// <summary>A player's hole cards: two in hold'em, four in Omaha. Stored as their text ("AhJs").</summary>
    [ProtoContract]
    [ProtoInclude(100, typeof(PocketCardsHoldem))]
    [ProtoInclude(101, typeof(PocketCardsOmaha))]
    public interface IPocketCards
    {
        List<Card> Cards { get; }

        /// <summary>The cards back to back, e.g. "AhJs".</summary>
        string AbbreviationAhJs { get; }
    }

    [ProtoContract]
    public class PocketCardsHoldem : IPocketCards
    {
        [ProtoMember(1)]
        public string AbbreviationAhJs { get; private set; }

        private List<Card> _cards;
        public List<Card> Cards => _cards ?? (_cards = AbbreviationAhJs.GetCards());

        private PocketCardsHoldem()
        {
        }

        /// <summary>Throws ArgumentException unless the text holds exactly two cards.</summary>
        public PocketCardsHoldem(string cards)
        {
            _cards = PocketCardsExtensions.ParseCards(cards, 2);
            AbbreviationAhJs = _cards.ToCardsString();
        }

        /// <summary>
        /// Cell of the 13×13 preflop grid (row*13 + col, ace first): pairs on the diagonal, suited
        /// hands above it (row = higher card), offsuit hands below it (row = lower card).
        /// </summary>
        public int GetPreflopCellNmb()
        {
            int high = 14 - Math.Max(Cards[0].Rank, Cards[1].Rank);
            int low = 14 - Math.Min(Cards[0].Rank, Cards[1].Rank);
            return Cards[0].Suit == Cards[1].Suit && high != low ? high * 13 + low : low * 13 + high;
        }
    }

    [ProtoContract]
    public class PocketCardsOmaha : IPocketCards
    {
        [ProtoMember(1)]
        public string AbbreviationAhJs { get; private set; }

        private List<Card> _cards;
        public List<Card> Cards => _cards ?? (_cards = AbbreviationAhJs.GetCards());

        private PocketCardsOmaha()
        {
        }

        /// <summary>Throws ArgumentException unless the text holds exactly four cards.</summary>
        public PocketCardsOmaha(string cards)
        {
            _cards = PocketCardsExtensions.ParseCards(cards, 4);
            AbbreviationAhJs = _cards.ToCardsString();
        }
    }

    public static class PocketCardsExtensions
    {
        /// <summary>Two cards give hold'em pocket cards, four Omaha ones; any other text gives null.</summary>
        public static IPocketCards TryParsePocketCards(this string cards)
        {
            var list = cards?.GetCards();
            if (list == null || list.Distinct().Count() != list.Count)
                return null;
            switch (list.Count)
            {
                case 2: return new PocketCardsHoldem(cards);
                case 4: return new PocketCardsOmaha(cards);
                default: return null;
            }
        }

        internal static List<Card> ParseCards(string text, int count)
        {
            var cards = text.GetCards();
            if (cards == null || cards.Count != count || cards.Distinct().Count() != count)
                throw new ArgumentException($"Can't read {count} pocket cards from '{text}'");
            return cards;
        }
    }
}
