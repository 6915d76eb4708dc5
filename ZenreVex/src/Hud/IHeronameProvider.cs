using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Tells which of the players at a table is the hero; null when none is known.
    /// </summary>
    public interface IHeronameProvider
    {
        string GetHeroname(Rooms room, List<string> nicknames);
    }
}
