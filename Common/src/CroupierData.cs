using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// The names under which the rooms write their dealer (croupier) into tables and hand histories:
    /// no player's data is kept under them.
    /// </summary>
    public static class CroupierData
    {
        private static readonly HashSet<string> CroupierNames =
            new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "Dealer", "Croupier" };

        /// <summary>A player's nickname: not empty and not the croupier's name.</summary>
        public static bool IsNick(string nick) => !string.IsNullOrEmpty(nick) && !CroupierNames.Contains(nick);
    }
}
