using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>Counts, per player, the hands imported since the user last looked at his notes.</summary>
    public interface IUncheckedHandsService
    {
        event EventHandler<UncheckedHandsCountChangedEventArgs> UncheckedHandsCountChanged;
        int GetUncheckedHandsCount(PlayerAliasKey player);
        void SetAllHandsChecked(PlayerAliasKey player);
    }

    /// <summary>Counts the auto-imported hands of each player (an alias: of its players).</summary>
    public class UncheckedHandsService : IUncheckedHandsService
    {
        private readonly Dictionary<NicknameRoom, int> counts = new Dictionary<NicknameRoom, int>();

        public event EventHandler<UncheckedHandsCountChangedEventArgs> UncheckedHandsCountChanged;

        public UncheckedHandsService()
        {
            // Subscribes only when an event aggregator exists; otherwise every count stays 0.
            Workflow.EventAggregator?.GetEvent<HandAutoImported>().Subscribe(OnHandImported);
        }

        private void OnHandImported(Hand hand)
        {
            foreach (PlayerInHand player in hand.Players)
            {
                var key = new NicknameRoom(player.Nickname, hand.Room);
                int count;
                lock (counts)
                {
                    // A missing key leaves count at 0, so a first hand stores 1.
                    counts.TryGetValue(key, out count);
                    counts[key] = ++count;
                }
                // Raised outside the lock, and always for the single player, never for his alias.
                Raise(PlayerAliasKey.FromSinglePlayer(key), count);
            }
        }

        public int GetUncheckedHandsCount(PlayerAliasKey player)
        {
            // An alias sums the counts of its players; players with no entry add 0.
            lock (counts)
                return Players(player).Sum(x => counts.TryGetValue(x, out int count) ? count : 0);
        }

        public void SetAllHandsChecked(PlayerAliasKey player)
        {
            lock (counts)
                foreach (NicknameRoom x in Players(player))
                    counts.Remove(x);
            // Raised with 0 for the key as given, alias or single player.
            Raise(player, 0);
        }

        private static IEnumerable<NicknameRoom> Players(PlayerAliasKey player)
        {
            return player.IsAlias ? player.AliasId.GetEntityOrThrow<PlayerAlias>().Players.ToList() : new List<NicknameRoom> { player.SinglePlayer };
        }

        private void Raise(PlayerAliasKey player, int count)
        {
            UncheckedHandsCountChanged?.Invoke(this, new UncheckedHandsCountChangedEventArgs { Player = player, UncheckedHandsCount = count });
        }
    }
}
