namespace ZenreVex.Poker
{
    public enum ActionTypes
    {
        /// <summary>
        /// Unknown is the zero default, so an unset field reads as Unknown.
        /// </summary>
        Unknown,
        Post,
        Fold,
        Check,
        Call,
        Bet,
        Raise
    }
}
