using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
    /// <summary>
    /// Finds the aliases of a player and joins the statistics of several players.
    /// </summary>
    public static class AliasHelper
    {
        private static IEnumerable<PlayerAlias> Aliases => Workflow.Get<Repository<PlayerAlias>>()?.ListObjects.ToList() ?? new List<PlayerAlias>();

        /// <summary>
        /// The integrated aliases (shown in place of their nicknames) that hold the player.
        /// </summary>
        public static IEnumerable<PlayerAlias> IntegratedAliasesContaining(NicknameRoom player)
        {
            return Aliases.Where(x => x.IsIntegrated && x.Contains(player));
        }

        /// <summary>
        /// The first integrated alias holding the player, or null.
        /// </summary>
        public static PlayerAlias FindIntegratedAlias(string nickname, Rooms room)
        {
            return IntegratedAliasesContaining(new NicknameRoom(nickname, room)).FirstOrDefault();
        }

        /// <summary>
        /// The players' statistics added together (AliasPlayers lists them all); null without players.
        /// </summary>
        public static Task<PlayerStatisticsData> GetPlayersPsdAsync(List<NicknameRoom> players)
        {
            return Task.Factory.StartNew(() =>
            {
                var psdCache = Workflow.GetOrThrow<PsdCache>();
                PlayerStatisticsData result = null;
                foreach (var player in players)
                {
                    var psd = psdCache.GetPsd(player);
                    if (psd == null)
                        continue;
                    if (result == null)
                        result = new PlayerStatisticsData { AliasPlayers = players.ToList() };
                    lock (psd)
                        result.AddData(psd, true);
                }
                return result;
            });
        }
    }
}
