using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView.HandList
{
    /// <summary>Finds the player a hand view puts in focus.</summary>
    public interface IFocusedPlayerProvider
    {
        /// <summary>Null when none of the hand's players is the one wanted.</summary>
        PlayerInHand GetFocusedPlayer(Hand hand);
    }
}
