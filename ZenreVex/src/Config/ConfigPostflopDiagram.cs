using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using Common;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    /// <summary>
    /// Postflop diagram settings: how the groups are drawn and, per street, the hand-strength groups
    /// (FilterGroup ids) of a filter that has none of its own.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigPostflopDiagram : SingleFileObject<ConfigPostflopDiagram>
    {
        private static ConfigPostflopDiagram instance;

        [ProtoMember(1)]
        public bool IsVertical;
        /// <summary>
        /// IsRequired makes the value always written, so a saved false is kept instead of falling
        /// back to the initializer's true on load.
        /// </summary>
        [ProtoMember(2, IsRequired = true)]
        public bool ShowPercents = true;
        [ProtoMember(3, IsRequired = true)]
        public bool ShowHandsCount = true;
        [ProtoMember(4)]
        public bool ShowWeakHandsPercent;
        [ProtoMember(5)]
        public bool IndicatorsHasEqualSizes;
        [ProtoMember(6)]
        public bool DivideValuesByWtsd;
        /// <summary>
        /// Required for the same reason: a saved 0 would otherwise come back as 10.
        /// </summary>
        [ProtoMember(7, IsRequired = true)]
        public double HandsCountFontSize = 10;
        [ProtoMember(8, IsRequired = true)]
        public double WeakHandsPercentFontSize = 10;

        [ProtoMember(9)]
        public List<int> FlopGroups = new List<int>();
        [ProtoMember(10)]
        public List<int> TurnGroups = new List<int>();
        [ProtoMember(11)]
        public List<int> RiverGroups = new List<int>();
        [ProtoMember(12)]
        public List<int> FlopGroupsOmaha = new List<int>();
        [ProtoMember(13)]
        public List<int> TurnGroupsOmaha = new List<int>();
        [ProtoMember(14)]
        public List<int> RiverGroupsOmaha = new List<int>();

        [ProtoMember(15)]
        public bool ExcludeIfFacedRaiseOrBetInHudPopups;
        [ProtoMember(16)]
        public bool ExcludeIfFacedRaiseOrBetInRangeResearch;

        /// <summary>
        /// Required so that a saved 0 is not replaced by the initializer's value.
        /// </summary>
        [ProtoMember(17, IsRequired = true)]
        public int MinHeightPerCellInHud = 12;
        [ProtoMember(18, IsRequired = true)]
        public int MinHeightPerCellInPopup = 16;

        /// <summary>
        /// Default runs before Load, so the shipped groups are in place before the saved settings
        /// are read.
        /// </summary>
        public static ConfigPostflopDiagram I { [MethodImpl(MethodImplOptions.NoInlining)] get => instance ?? (instance = new ConfigPostflopDiagram().Default().Load()); }

        /// <summary>
        /// The text of a diagram shown with restricted access.
        /// </summary>
        public static Brush RestrictedDiagramTextForegound => Brushes.Gray;

        /// <summary>
        /// Sets the group lists to the groups shipped with the program, by street and game.
        /// </summary>
        public ConfigPostflopDiagram Default()
        {
            // Without a FilterGroup repository every list ends up empty.
            List<FilterGroup> groups = Workflow.Get<Repository<FilterGroup>>()?.ListObjects ?? new List<FilterGroup>();
            // Only base groups of that street, with Omaha and non-Omaha groups kept in separate
            // lists.
            List<int> Base(Streets street, bool isOmaha) => groups.Where(x => x.IsBase && x.Street == street && x.IsOmaha == isOmaha).Select(x => x.Id).ToList();

            FlopGroups = Base(Streets.Flop, false);
            TurnGroups = Base(Streets.Turn, false);
            RiverGroups = Base(Streets.River, false);
            FlopGroupsOmaha = Base(Streets.Flop, true);
            TurnGroupsOmaha = Base(Streets.Turn, true);
            RiverGroupsOmaha = Base(Streets.River, true);
            return this;
        }
    }
}
