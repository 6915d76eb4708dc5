namespace ZenreVex.Poker
{
    public enum PokerGames
    {
        /// <summary>
        /// TexasHoldem is the zero default of an unset field.
        /// </summary>
        TexasHoldem,
        Omaha
    }
}
