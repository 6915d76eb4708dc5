using System.Linq;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView.HandList
{
    /// <summary>The hand's player who is the key's player, or one of its alias's players.</summary>
    public class PlayerAliasKeyFocusedPlayerProvider : IFocusedPlayerProvider
    {
        private readonly PlayerAliasKey key;

        public PlayerAliasKeyFocusedPlayerProvider(PlayerAliasKey key)
        {
            this.key = key;
        }

        public PlayerInHand GetFocusedPlayer(Hand hand)
        {
            return hand.Players.FirstOrDefault(x => key.ContainsPlayerUncached(x.Nickname));
        }
    }
}
