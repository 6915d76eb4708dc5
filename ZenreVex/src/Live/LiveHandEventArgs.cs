using System;
using CalsaLia.PokerMasterCore.Services;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Live
{
    /// <summary>
    /// A PokerMaster hand rebuilt from the traffic, for the HUD: while it is played (when dynamics
    /// are enabled) and once it is completed.
    /// </summary>
    public class LiveHandEventArgs : EventArgs
    {
        public Hand Hand;
        public HandStateLive HandState;
        public bool IsHandCompleted;
        /// <summary>
        /// The server-to-client connection that carried the hand; its client end belongs to the
        /// emulator process (INetworkConnectionProcessProvider), whose window a TableHwndProvider finds.
        /// </summary>
        public SourceDestination Connection;
    }
}
