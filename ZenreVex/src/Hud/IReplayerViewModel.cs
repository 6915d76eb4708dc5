using ZenreVex.Replayer;

namespace ZenreVex.Hud
{
    /// <summary>
    /// The replayer that a HUD is drawn over: the hand it shows gives the size of the table area.
    /// </summary>
    public interface IReplayerViewModel
    {
        ReplayerHandViewModel CurrentHand { get; }
    }
}
