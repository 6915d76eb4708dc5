using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    /// <summary>
    /// Preflop diagram settings: where the alternative (second) range is shown, cell colours and
    /// the groups of hands used for action profit.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigPreflopDiagram : SingleFileObject<ConfigPreflopDiagram>
    {
        private static ConfigPreflopDiagram instance;

        // The negative flags of versions before 3.1.17; Update3_1_17 turns them into the positive ones below.
        [ProtoMember(1)]
        public bool DoNotDisplaySecondDiagramAtAll;
        [ProtoMember(2)]
        public bool DoNotDisplayDoubleDiagramInHUD;
        [ProtoMember(3)]
        public bool DoNotDisplaySecondDiagramInMainPopup;
        [ProtoMember(4)]
        public bool DisplaySecondDiagramSeparateInStatsPopup;

        [ProtoMember(5, IsRequired = true)]
        public bool DisplayAlternativeRangeInHUD = true;
        [ProtoMember(6, IsRequired = true)]
        public bool DisplayAlternativeRangeInPopups = true;
        [ProtoMember(7, IsRequired = true)]
        public bool DisplayAlternativeRangeInStatInfo = true;
        [ProtoMember(8)]
        public bool SeparateAlternativeRangeInStatInfo;

        [ProtoMember(9)]
        public List<ColorRange> RaiseColorRanges = new List<ColorRange>();
        [ProtoMember(10)]
        public List<ColorRange> CallColorRanges = new List<ColorRange>();
        [ProtoMember(11)]
        public List<PreflopRangeGroup> ActionProfitRanges = new List<PreflopRangeGroup>();

        [ProtoMember(12)]
        public bool ExcludeIfFacedRaiseOrBetInHudPopups;
        [ProtoMember(13)]
        public bool ExcludeIfFacedRaiseOrBetInRangeResearch;

        /// <summary>The size of the preflop diagram last added in the editor; the next one starts with it.</summary>
        [ProtoMember(14)]
        public int LastCreatedDiagramSizeId;

        public static ConfigPreflopDiagram I { [MethodImpl(MethodImplOptions.NoInlining)] get => instance ?? (instance = new ConfigPreflopDiagram().Load()); }

        /// <summary>
        /// Groups that together hold each of the 169 cells (row*13 + col, ace first; suited above the
        /// diagonal) exactly once, in the order a restricted diagram lists them.
        /// </summary>
        public static readonly List<PreflopRangeGroup> PreflopRangeGroups = new List<PreflopRangeGroup>
        {
            Group("Pocket pairs", (hi, lo, suited) => hi == lo),
            Group("Broadways", (hi, lo, suited) => hi != lo && lo <= 4),
            Group("Suited aces", (hi, lo, suited) => suited && hi == 0 && lo > 4),
            Group("Suited hands", (hi, lo, suited) => suited && hi > 0 && lo > 4),
            Group("Offsuit aces", (hi, lo, suited) => !suited && hi == 0 && lo > 4),
            Group("Offsuit hands", (hi, lo, suited) => !suited && hi > 0 && lo > 4 && hi != lo)
        };

        /// <param name="hits">Gets the higher and the lower rank index (0 = ace) and whether the cell is suited.</param>
        private static PreflopRangeGroup Group(string name, Func<int, int, bool, bool> hits)
        {
            return new PreflopRangeGroup
            {
                Name = name,
                PreflopRange = Enumerable.Range(0, 169).Select(x => hits(Math.Min(x / 13, x % 13), Math.Max(x / 13, x % 13), x / 13 < x % 13)).ToArray()
            };
        }
    }
}
