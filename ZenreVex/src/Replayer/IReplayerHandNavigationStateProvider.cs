using System;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// What the navigation controls read from the replayed hand.
    /// </summary>
    public interface IReplayerHandNavigationStateProvider
    {
        Streets CurrentStreet { get; }
        Streets LastStreet { get; }
        bool IsNextActionAvailable { get; }
        bool IsPreviousActionAvailable { get; }
        event Action StateUpdated;
    }
}
