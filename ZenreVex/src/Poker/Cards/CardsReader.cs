using System;
using System.Collections.Generic;

namespace ZenreVex.Poker.Cards
{
    public static class CardsReader
    {
        /// <summary>
        /// Reads back-to-back two-character cards ("AhKd2c"); unlike GetCards, any text that is not
        /// a card throws ArgumentException. Null reads as no cards.
        /// </summary>
        public static List<Card> ReadCards(this string cards)
        {
            var result = new List<Card>();

            if (cards == null)
                return result;

            if (cards.Length % 2 != 0)
                throw new ArgumentException("Can't read cards: " + cards);

            for (var i = 0; i < cards.Length; i += 2)
                result.Add(new Card(cards.Substring(i, 2)));

            return result;
        }
    }
}
