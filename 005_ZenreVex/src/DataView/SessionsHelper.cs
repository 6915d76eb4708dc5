using System;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Splitting a player's hands into sessions by their dates.
    /// </summary>
    public static class SessionsHelper
    {
        /// <summary>
        /// A longer gap between two consecutive hands ends one session and starts the next.
        /// </summary>
        public static readonly TimeSpan MaxInactiveIntervalInSession = TimeSpan.FromMinutes(30);
    }
}
