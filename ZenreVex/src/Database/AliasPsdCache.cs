/*
 * Builds one statistics record per player alias by merging the cached statistics of each nickname
 * the alias owns, and keeps those merged records in its inherited key-value cache under the alias
 * id. LoadItem does the merge, and GetAliasPsd reaches it through the inherited GetItem. Saving or
 * deleting an alias evicts only that alias's entry. A clear of the per-nick cache, or a stopped
 * manual import once that option is set, empties the whole cache.
 */
using System;
using System.Linq;
using Common;
using static Common.Workflow;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Import;
using ZenreVex.Model;

namespace ZenreVex.Database
{
    public class AliasPsdCache : KeyValueCache<int, PlayerStatisticsData>
    {
        private readonly PsdCache psdCache;

        public AliasPsdCache(PsdCache psdCache)
        {
            this.psdCache = psdCache;
            psdCache.Cleared += PsdCacheCleared;
            EventAggregator.GetEvent<MultiEntitySaved<PlayerAlias>>().Subscribe(PlayerAliasesChanged);
            EventAggregator.GetEvent<MultiEntityDeleted<PlayerAlias>>().Subscribe(RemoveFromCache);
        }

        public bool ClearOnManualImportStopped
        {
            set
            {
                // Each true assignment adds another subscription; false is rejected.
                if (value)
                    EventAggregator.GetEvent<ManualImportStopped>().Subscribe(a => Clear());
                else
                    throw new NotImplementedException();
            }
        }

        public PlayerStatisticsData GetAliasPsd(int aliasId)
        {
            return GetItem(aliasId);
        }

        public override PlayerStatisticsData LoadItem(int aliasId)
        {
            // Throws for an unknown alias id before any per-nick statistics are requested.
            var aliasEntity = aliasId.GetEntityOrThrow<PlayerAlias>();
            // AliasPlayers lists every nick, including those with no statistics.
            var aliasPsd = new PlayerStatisticsData
            {
                AliasPlayers = aliasEntity.Players.ToList(),
                AliasId = aliasId
            };
            foreach (var nick in aliasEntity.Players)
            {
                var psd = psdCache.GetPsd(nick);
                // Nicks with no statistics are skipped, so an alias whose nicks have none still
                // yields a record with just its nick list and id filled in.
                if (psd == null)
                    continue;
                // Each nick's data and report data are both merged into the alias total.
                aliasPsd.AddData(psd, false);
                aliasPsd.AddReportData(psd);
            }
            return aliasPsd;

        }

        private void Reset(object a)
        {
            Clear();
        }

        private void Clear(object obj)
        {
            Clear();
        }

        private void PlayerAliasesChanged(PlayerAlias a)
        {
            // Saving an alias may change its nicks, so its merged entry is evicted rather than
            // left stale.
            RemoveFromCache(a.Id);
        }

        private void RemoveFromCache(PlayerAlias a)
        {
            RemoveFromCache(a.Id);
        }

        private void PsdCacheCleared(MemoryEventArgs player)
        {
            // Alias totals are built from per-nick statistics, so they are all dropped when that
            // cache clears.
            Clear();
        }
    }
}
