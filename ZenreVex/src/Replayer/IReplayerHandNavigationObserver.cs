using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Receives the navigation commands.
    /// </summary>
    public interface IReplayerHandNavigationObserver
    {
        void OnNextAction();
        void OnPreviousAction();
        /// <summary>
        /// Moves to the given street rather than stepping one action.
        /// </summary>
        void OnSwitchStreet(Streets street);
        void OnSkipToEnd();
        void OnReset();
    }
}
