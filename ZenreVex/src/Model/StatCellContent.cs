/*
 * Stored settings of a stat cell: the stat entity whose value it shows, its font and colour
 * ranges, an optional assigned popup and its alignment. The subtypes under tags 100 to 102 narrow
 * it to filter, expression or system stats. The alignments are written by protobuf as the two
 * private int fields; the public WPF-typed properties only cast to and from them.
 */
using System.Collections.Generic;
using System.Windows;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A cell showing the value of a stat entity (EntityId), optionally opening an assigned popup.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(100, typeof(StatCellContent<Filter>))]
    [ProtoInclude(101, typeof(StatCellContent<ExpressionStat>))]
    [ProtoInclude(102, typeof(SystemStatCellContent))]
    public class StatCellContent : ProtoObject
    {
        [ProtoMember(1)]
        public int EntityId;
        [ProtoMember(2)]
        public FontOptions FontOptions;
        [ProtoMember(3)]
        public List<ColorRange> ColorRanges;
        [ProtoMember(4)]
        public int ColorRangesDependancyId;
        [ProtoMember(5)]
        public bool IsPopupAssigned;
        /// <summary>
        /// A popup profile id, or the id of one stat page.
        /// </summary>
        [ProtoMember(6)]
        public int AssignedPopupId;
        [ProtoMember(7)]
        public bool DoNotShowVsHeroStatInScopes;
        [ProtoMember(8)]
        public bool DoNotSubstituteByVsHeroStat;
        /// <summary>
        /// Holds the HorizontalAlignment value as an int, so the serialized member itself carries
        /// no WPF type.
        /// </summary>
        [ProtoMember(9)]
        private int horizontalAlignment;
        [ProtoMember(10)]
        private int verticalAlignment;

        public HorizontalAlignment HorizontalAlignment
        {
            // The cast takes any stored int, so a value outside the enum passes through unchanged.
            get { return (HorizontalAlignment)horizontalAlignment; }
            set { horizontalAlignment = (int)value; }
        }

        public VerticalAlignment VerticalAlignment
        {
            get { return (VerticalAlignment)verticalAlignment; }
            set { verticalAlignment = (int)value; }
        }
    }
}
