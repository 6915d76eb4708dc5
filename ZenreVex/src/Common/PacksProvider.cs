using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Packs: content sold separately, packed by LockConfig and encrypted with Key/IV. The key is
    /// the vendor's secret and is not part of the program: it is handed over with the licence answer
    /// (and configured in the pack tool); while it is null no pack file is read or written.
    /// </summary>
    public static class PacksProvider
    {
        public static byte[] Key { get; set; }

        public static byte[] IV { get; set; }

        /// <summary>
        /// Ids of the packs the user has purchased, from the licence answer; empty until then.
        /// </summary>
        public static HashSet<string> PurchasedPacksIds { get; set; } = new HashSet<string>();

        /// <summary>
        /// Ids of the packs that the loaded filters, expression stats, HUD and popup profiles belong to.
        /// </summary>
        public static List<string> UsedPacksIds { get; private set; }

        public static void CheckUserPacksIds()
        {
            UsedPacksIds = GetPacksIds<Filter>().Concat(GetPacksIds<ExpressionStat>()).Concat(GetPacksIds<HudProfile>())
                .Concat(GetPacksIds<PopupProfile>()).Distinct().ToList();
        }

        private static IEnumerable<string> GetPacksIds<T>() where T : MultiEntity =>
            Workflow.Get<Repository<T>>()?.ListObjects.Where(x => x.IsLocked).Select(x => x.PackId) ?? Enumerable.Empty<string>();
    }
}
