using System.Collections.Generic;

namespace ZenreVex.Poker
{
    public static class CardExtentions
    {
        public const string Ranks = "23456789TJQKA";

        /// <summary>Rank 2..14 (ace 14) of an upper-case rank character; 0 when it is no rank.</summary>
        public static int ToCardRank(this char c)
        {
            var index = Ranks.IndexOf(c);
            return index < 0 ? 0 : index + 2;
        }

        /// <summary>Suit of a lower-case suit character ('s', 'h', 'd', 'c'); null otherwise.</summary>
        public static Suits? ToCardSuitOrNull(this char c)
        {
            switch (c)
            {
                case 's': return Suits.Spades;
                case 'h': return Suits.Hearts;
                case 'd': return Suits.Diamonds;
                case 'c': return Suits.Clubs;
                default: return null;
            }
        }

        /// <summary>
        /// Reads back-to-back cards such as "AhKd2c"; characters that start no card (spaces, commas)
        /// are skipped. Null text gives null.
        /// </summary>
        public static List<Card> GetCards(this string str)
        {
            if (str == null)
                return null;
            var cards = new List<Card>();
            for (int i = 0; i + 1 < str.Length; i++)
            {
                if (Card.TryParse(str[i], str[i + 1], out var card))
                {
                    cards.Add(card);
                    i++;
                }
            }
            return cards;
        }
    }
}
