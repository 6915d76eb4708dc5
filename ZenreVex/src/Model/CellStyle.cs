using System.Windows;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// The look of a cell that can be copied onto other cells.
    /// </summary>
    public class CellStyle
    {
        public FontOptions FontOptions;
        public VerticalAlignment VerticalAlignment;
        public HorizontalAlignment HorizontalAlignment;
        public CellBackground Background;
    }
}
