using System.Windows;
using System.Windows.Controls;
using Common;

namespace ZenreVex.Common
{
    public static class GridExtensions
    {
        /// <summary>
        /// Adds the child at the cell, above the children of lower z-index, spanning the given
        /// columns and rows.
        /// </summary>
        public static Grid Add(this Grid grid, UIElement child, int column, int row, int zIndex, int columnSpan, int rowSpan)
        {
            Grid.SetColumnSpan(child, columnSpan);
            Grid.SetRowSpan(child, rowSpan);
            Panel.SetZIndex(child, zIndex);
            return grid.Add(child, column, row);
        }
    }
}
