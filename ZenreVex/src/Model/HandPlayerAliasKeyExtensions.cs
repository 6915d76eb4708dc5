using System.Linq;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Model
{
    public static class HandPlayerAliasKeyExtensions
    {
        /// <summary>The hand's player who is the key's player or one of its alias's players; null when none.</summary>
        public static PlayerInHand FindPlayer(this Hand hand, PlayerAliasKey key)
        {
            return hand.Players.FirstOrDefault(x => key.ContainsPlayerUncached(x.Nickname));
        }
    }
}
