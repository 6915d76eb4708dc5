using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView.HandList
{
    /// <summary>The hand's hero.</summary>
    public class HeroFocusedPlayerProvider : IFocusedPlayerProvider
    {
        /// <summary>
        /// Null when the hand has no hero name.
        /// </summary>
        public PlayerInHand GetFocusedPlayer(Hand hand) => hand.Heroname == null ? null : hand.FindPlayer(hand.Heroname);
    }
}
