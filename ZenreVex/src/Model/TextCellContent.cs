using System.Collections.Generic;
using System.Windows;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class TextCellContent : ProtoObject
    {
        [ProtoMember(1)]
        public string Text;
        [ProtoMember(2)]
        public FontOptions FontOptions;
        /// <summary>
        /// Stored as a number, like in StatsTableCell; left unset, it reads as Left and Top (0).
        /// </summary>
        [ProtoMember(3)]
        private int horizontalAlignment;
        [ProtoMember(4)]
        private int verticalAlignment;
        /// <summary>
        /// Null until assigned; neither constructor creates colour ranges.
        /// </summary>
        [ProtoMember(5)]
        public List<ColorRange> ColorRanges;
        /// <summary>
        /// The filter whose value picks the colour from ColorRanges.
        /// </summary>
        [ProtoMember(6)]
        public int ColorRangesDependancyId;

        public TextCellContent()
        {
        }

        /// <summary>
        /// Only sets Text; fonts, alignment and colour ranges stay unset.
        /// </summary>
        public TextCellContent(string text)
        {
            Text = text;
        }

        public HorizontalAlignment HorizontalAlignment
        {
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
