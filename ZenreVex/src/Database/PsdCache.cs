using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.CompositeEvents;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Import;
using ZenreVex.Poker;
using static Common.Workflow;

namespace ZenreVex.Database
{
    /// <summary>
    /// Player statistics by player, loaded from player_pdi on first request. The statistics
    /// builder takes them with GetItem (creating them for a new player); SaveChanges writes the
    /// ones it took back to player_pdi.
    /// </summary>
    public class PsdCache : KeyValueCache<NicknameRoom, PlayerStatisticsData>, IPlayerStatisticsDataProvider
    {
        private readonly HashSet<NicknameRoom> changed = new HashSet<NicknameRoom>();

        /// <summary>
        /// Raised after Clear.
        /// </summary>
        public event Action<MemoryEventArgs> Cleared;

        public PsdCache()
        {
            // ApplicationHelper.ShutDown shows ShutDownWindow while this saves what auto-import built.
            EventAggregator.GetEvent<ApplicationClosing>().Subscribe(a => SaveOnClosing());
        }

        private void SaveOnClosing()
        {
            try
            {
                SaveChanges();
            }
            catch (Exception e)
            {
                LogSessions.Database.LogException("PsdCache: saving the statistics on closing failed", e);
            }
        }

        public bool ClearOnManualImportStopped
        {
            set
            {
                // As AliasPsdCache: each true assignment adds a subscription.
                if (value)
                    EventAggregator.GetEvent<ManualImportStopped>().Subscribe(a => Clear());
                else
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// The player's statistics from player_pdi; null when there are none.
        /// </summary>
        public override PlayerStatisticsData LoadItem(NicknameRoom player)
        {
            using (var connection = ConnectionProvider.Open())
            using (var command = connection.Command("SELECT pdi, pdi_map, winnings_summary FROM player_pdi WHERE nickname = @p0 AND room_id = @p1 ORDER BY id DESC LIMIT 1",
                       player.Nickname, (int)player.Room))
            using (var reader = command.ExecuteReader())
            {
                if (!reader.Read())
                    return null;
                return PlayerStatisticsData.FromBytes(player, GetBytes(reader, 0), GetBytes(reader, 1), GetBytes(reader, 2));
            }
        }

        private static byte[] GetBytes(System.Data.Common.DbDataReader reader, int column) => reader.IsDBNull(column) ? null : (byte[])reader.GetValue(column);

        /// <summary>
        /// The player's statistics, empty ones for a player who has none yet (a newcomer); those are
        /// not cached, so statistics built later are found.
        /// </summary>
        public PlayerStatisticsData GetPsd(NicknameRoom player)
        {
            lock (CachedItems)
            {
                if (CachedItems.TryGetValue(player, out var psd))
                    return psd;
                psd = LoadItem(player);
                if (psd == null)
                    return new PlayerStatisticsData { Player = player };
                CachedItems.Add(player, psd);
                return psd;
            }
        }

        /// <summary>
        /// The player's statistics to add a hand to, created for a new player; they count as
        /// changed until SaveChanges.
        /// </summary>
        public override PlayerStatisticsData GetItem(NicknameRoom player)
        {
            lock (CachedItems)
            {
                var psd = GetPsd(player);
                if (!CachedItems.ContainsKey(player))
                    CachedItems.Add(player, psd);
                changed.Add(player);
                return psd;
            }
        }

        public bool HasChangedAfterAutoImport()
        {
            lock (CachedItems)
                return changed.Any(x => CachedItems.TryGetValue(x, out var psd) && psd.IsChangedByAutoImport);
        }

        /// <summary>
        /// Writes the changed statistics to player_pdi (one row per player), in one transaction.
        /// </summary>
        public void SaveChanges()
        {
            List<PlayerStatisticsData> toSave;
            lock (CachedItems)
            {
                toSave = changed.Select(x => CachedItems[x]).ToList();
                changed.Clear();
            }
            if (toSave.Count == 0)
                return;
            try
            {
                using (var connection = ConnectionProvider.Open())
                using (var transaction = connection.BeginTransaction())
                {
                    foreach (var psd in toSave)
                    {
                        object[] values;
                        lock (psd)
                        {
                            values = new object[]
                            {
                                psd.Player.Nickname, (int)psd.Player.Room, psd.PdiToBytes(), psd.PdiMapToBytes(),
                                ProtoHelper.SerializeToBytes(psd.WinnningsSummary), psd.TotalHandsCount
                            };
                            psd.IsChangedByAutoImport = false;
                        }
                        if (connection.Execute("UPDATE player_pdi SET pdi = @p2, pdi_map = @p3, winnings_summary = @p4, hands_count = @p5 WHERE nickname = @p0 AND room_id = @p1", values) == 0)
                            connection.Execute("INSERT INTO player_pdi (nickname, room_id, pdi, pdi_map, winnings_summary, hands_count) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)", values);
                    }
                    transaction.Commit();
                }
            }
            catch
            {
                lock (CachedItems)
                    foreach (var psd in toSave)
                        changed.Add(psd.Player);
                throw;
            }
        }

        /// <summary>
        /// Drops the statistics that have no unsaved changes.
        /// </summary>
        public override void Clear()
        {
            long before = GC.GetTotalMemory(false);
            lock (CachedItems)
                foreach (var player in CachedItems.Keys.Where(x => !changed.Contains(x)).ToList())
                    CachedItems.Remove(player);
            Cleared?.Invoke(new MemoryEventArgs { BytesBefore = before, BytesAfter = GC.GetTotalMemory(false) });
        }
    }
}
