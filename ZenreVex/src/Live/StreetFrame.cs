using ZenreVex.Poker;

namespace ZenreVex.Live
{
    /// <summary>
    /// What the table shows on one street: the street, the board so far (two characters a card)
    /// and every seated player.
    /// </summary>
    public class StreetFrame
    {
        public Streets Street;
        public string Board;
        public PlayerFramesSet PlayerFramesSet;

        /// <summary>
        /// Player frames are cloned, so changes to the copy don't reach this frame.
        /// </summary>
        public StreetFrame Clone() => new StreetFrame
        {
            Street = Street,
            Board = Board,
            PlayerFramesSet = PlayerFramesSet?.Clone()
        };
    }
}
