using System;

namespace ZenreVex.Poker
{
    public partial class Card
    {
        /// <summary>
        /// Parses a two-character card such as "Ah" (rank upper-case, suit lower-case); throws
        /// ArgumentException for any other text.
        /// </summary>
        public Card(string str)
        {
            if (str == null || str.Length != 2)
                throw new ArgumentException("Can't parse card: " + str);
            // ToCardRank returns 0 for an unrecognised character, which is rejected below.
            var rank = CardExtentions.ToCardRank(str[0]);
            var suit = CardExtentions.ToCardSuitOrNull(str[1]);
            if (rank == 0 || suit == null)
                throw new ArgumentException("Can't parse card: " + str);
            Init(rank, suit.Value, str[0], str[1]);
        }

        /// <summary>
        /// No validation here: the characters only feed the abbreviations, so they must agree with
        /// rank and suit.
        /// </summary>
        public Card(int rank, Suits suit, char rankChar, char suitChar)
        {
            Init(rank, suit, rankChar, suitChar);
        }

        private void Init(int rank, Suits suit, char rankChar, char suitChar)
        {
            Rank = rank;
            Suit = suit;
            // Mask follows the evaluator's card numbering; Rank and Suit must match it.
            Mask = PokerHandEvaluator.GetHoldemHandCardNum(rank, suit);
            RankAbbreviation = rankChar.ToString();
            // Keeps the given characters, e.g. "Ah" stays "Ah".
            Abbreviation = RankAbbreviation + suitChar;
        }
    }
}
