using System.Collections.Generic;

namespace ZenreVex.Poker
{
    /// <summary>
    /// One player or an alias: the players whose hands a report or the sessions are built from.
    /// </summary>
    public interface IPlayersProvider
    {
        IEnumerable<NicknameRoom> GetPlayers();
    }
}
