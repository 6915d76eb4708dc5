using System;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Tells whether a window title is a poker table's: not empty and not the client's lobby or
    /// cashier.
    /// </summary>
    public class VerifyTableTitle
    {
        public bool IsTableTitle(string title) =>
            !string.IsNullOrWhiteSpace(title)
            && title.IndexOf("Lobby", StringComparison.OrdinalIgnoreCase) < 0
            && title.IndexOf("Cashier", StringComparison.OrdinalIgnoreCase) < 0;
    }

    public static class VerifyTableTitleFactory
    {
        public static VerifyTableTitle GetVerifyTableTitle(Rooms room) => new VerifyTableTitle();
    }
}
