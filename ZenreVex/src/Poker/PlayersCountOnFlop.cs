namespace ZenreVex.Poker
{
    public enum PlayersCountOnFlop
    {
        /// <summary>
        /// None is the zero default; FourOrMore covers any count above three.
        /// </summary>
        None,
        Two,
        Three,
        FourOrMore
    }
}
