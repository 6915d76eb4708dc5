using System.Windows;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A cell of a stats table: its place and span, look, content and display options. The
    /// alignments are kept as numbers so that the cell loads where WPF's assembly does not.
    /// </summary>
    [ProtoContract]
    public class StatsTableCell
    {
        [ProtoMember(1)]
        public int Column;
        [ProtoMember(2)]
        public int Row;
        /// <summary>
        /// Spans start at one, so a new cell covers just its own column and row.
        /// </summary>
        [ProtoMember(3)]
        public int ColumnSpan = 1;
        [ProtoMember(4)]
        public int RowSpan = 1;
        [ProtoMember(5)]
        public Templatable<CellBackground> Background;
        [ProtoMember(6)]
        public Templatable<BorderOptions> Border;
        [ProtoMember(7)]
        public SerializableThickness BorderThickness = new SerializableThickness();
        [ProtoMember(8)]
        public SerializableThickness Padding = new SerializableThickness();
        [ProtoMember(9)]
        public ProtoObject Content;
        [ProtoMember(10)]
        private int horizontalAlignment;
        [ProtoMember(11)]
        private int verticalAlignment;
        [ProtoMember(12)]
        public DisplayOptions DisplayOptions;
        [ProtoMember(13)]
        public bool IsDisplayOptionsHidden;
        [ProtoMember(14)]
        public bool ShowOnlyOnHero;

        /// <summary>
        /// Returns a new instance on every read, so changing one result never affects another;
        /// Border stays null.
        /// </summary>
        public static StatsTableCell Default => new StatsTableCell
        {
            Background = new Templatable<CellBackground>(CellBackground.Default),
            Padding = new SerializableThickness(2, 0, 2, 0),
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center
        };

        public HorizontalAlignment HorizontalAlignment
        {
            // Casts the stored number. 0 means Left (Top for the vertical one), which is what a
            // cell reads as if never assigned.
            get { return (HorizontalAlignment)horizontalAlignment; }
            set { horizontalAlignment = (int)value; }
        }

        public VerticalAlignment VerticalAlignment
        {
            get { return (VerticalAlignment)verticalAlignment; }
            set { verticalAlignment = (int)value; }
        }

        public bool IsTextual => Content is TextCellContent;

        public TextCellContent TextContent => Content as TextCellContent;

        /// <summary>
        /// StatCellContent&lt;Filter&gt; is checked first, then any IFilterContainer; other content
        /// gives null.
        /// </summary>
        public int? ContentFilterId => Content is StatCellContent<Filter> stat ? stat.EntityId : (Content as IFilterContainer)?.FilterId;

        /// <summary>
        /// Null unless Content is a StatCellContent&lt;ExpressionStat&gt;.
        /// </summary>
        public int? ContentExpressionStatId => (Content as StatCellContent<ExpressionStat>)?.EntityId;

        /// <summary>
        /// Column comes first: column 2, row 3 prints "2; 3".
        /// </summary>
        public override string ToString() => $"{Column}; {Row}";
    }
}
