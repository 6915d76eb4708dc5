using System;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// IsForward tells which way the replay moved from PrevHandState to NewHandState.
    /// </summary>
    public class ReplayerHandStateChangedEventArgs : EventArgs
    {
        public ReplayerHandState PrevHandState { get; }
        public ReplayerHandState NewHandState { get; }
        public bool IsForward { get; }

        public ReplayerHandStateChangedEventArgs(ReplayerHandState prevHandState, ReplayerHandState newHandState, bool isForward)
        {
            PrevHandState = prevHandState;
            NewHandState = newHandState;
            IsForward = isForward;
        }
    }
}
