/*
 * Routes a statistics lookup to the alias cache or the single-player cache depending on whether
 * the key is an alias.
 */
using Common;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.Database
{
	public class PsdCacheHelper
	{
		static PsdCacheHelper()
		{
			// Both caches are fetched once, on first use of the class.
			psdCache = Workflow.Get<PsdCache>();
			aliasPsdCache = Workflow.Get<AliasPsdCache>();
		}

		/// <summary>
		/// returns PlayerStatisticsData from PlayerAliasKey
		/// </summary>
		public static PlayerStatisticsData GetPsd(PlayerAliasKey key)
		{
			return key.IsAlias
				? aliasPsdCache.GetAliasPsd(key.AliasId)
				: psdCache.GetPsd(key.SinglePlayer);
		}

		private static PsdCache psdCache;
		private static AliasPsdCache aliasPsdCache;
	}
}
