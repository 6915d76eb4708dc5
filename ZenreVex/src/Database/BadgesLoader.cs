/*
 * Works out which badges a player has earned in one game type, as a list of badge ids. It first
 * takes the player's statistics from the alias cache or the single-player cache, then tests each
 * stored badge's statistical expression against that game type's data. A badge is added only when
 * its expression evaluates to true.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.Statistic;

namespace ZenreVex.Database
{
    public class BadgesLoader : IItemLoader<PlayerGameTypeId, List<int>>
    {
        #region Static

        private static readonly PsdCache _psdCache = Workflow.Get<PsdCache>();

        private static readonly AliasPsdCache _aliasPsdCache = Workflow.Get<AliasPsdCache>();

        private static readonly Repository<Badge> _badgesRepository = Workflow.Get<Repository<Badge>>();

        #endregion // Static

        public List<int> LoadItem(PlayerGameTypeId player)
        {
            // Alias keys look up the alias cache by AliasId, other keys the per-player cache; a
            // missing result leaves psd null, which the ?. on the next line handles.
            PlayerStatisticsData psd = player.PlayerAliasKey.IsAlias
                ? _aliasPsdCache.GetAliasPsd(player.PlayerAliasKey.AliasId)
                : _psdCache.GetPsd(player.PlayerAliasKey.SinglePlayer);
            // A player with no statistics of the game type gets an empty list, never null.
            GameTypeStatData gameTypeStatData = psd?.GetGameTypeDataFull(player.GameTypeId);
            List<int> badges = new();
            if (gameTypeStatData == null)
                return badges;

            // Badges without an expression, or whose expression has a null Value, are skipped
            // before any evaluation.
            foreach (Badge badge in _badgesRepository.ListObjects.Where(x => x.StatisticalExpression?.Value != null))
            {
                try
                {
                    object result = ExpressionHelper.Evaluate(badge.StatisticalExpression, gameTypeStatData);
                    // Only a boolean true adds the badge; false, non-bool or null results leave it
                    // out, and an exception from one expression is swallowed so the remaining
                    // badges are still tested.
                    if (result is bool b && b)
                        badges.Add(badge.Id);
                }
                catch
                {
                    // ignored
                }
            }
            return badges;
        }
    }
}
