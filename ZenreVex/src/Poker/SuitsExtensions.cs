namespace ZenreVex.Poker
{
    public static class SuitsExtensions
    {
        /// <summary>Suit order for sorting equal ranks: clubs, diamonds, hearts, spades.</summary>
        public static int ToRank(this Suits suit)
        {
            switch (suit)
            {
                case Suits.Clubs: return 0;
                case Suits.Diamonds: return 1;
                case Suits.Hearts: return 2;
                // Spades, and any value outside the four members, rank highest (3).
                default: return 3;
            }
        }

        public static string ToAbbreviation(this Suits suit)
        {
            switch (suit)
            {
                case Suits.Spades: return "s";
                case Suits.Hearts: return "h";
                case Suits.Diamonds: return "d";
                // Clubs and any unnamed value give "c".
                default: return "c";
            }
        }
    }
}
