using System;
using System.Collections.Generic;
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

        /// <summary>
        /// Gives a grid (an items panel, whose count a binding sets) that many auto-sized columns.
        /// </summary>
        public static readonly DependencyProperty ColumnsCountProperty = DependencyProperty.RegisterAttached("ColumnsCount", typeof(int), typeof(GridExtensions),
            new PropertyMetadata(0, (d, e) => SetCount(((Grid)d).ColumnDefinitions, (int)e.NewValue, () => new ColumnDefinition { Width = GridLength.Auto })));

        /// <summary>Likewise that many auto-sized rows.</summary>
        public static readonly DependencyProperty RowsCountProperty = DependencyProperty.RegisterAttached("RowsCount", typeof(int), typeof(GridExtensions),
            new PropertyMetadata(0, (d, e) => SetCount(((Grid)d).RowDefinitions, (int)e.NewValue, () => new RowDefinition { Height = GridLength.Auto })));

        public static int GetColumnsCount(Grid grid) => (int)grid.GetValue(ColumnsCountProperty);

        public static void SetColumnsCount(Grid grid, int value) => grid.SetValue(ColumnsCountProperty, value);

        public static int GetRowsCount(Grid grid) => (int)grid.GetValue(RowsCountProperty);

        public static void SetRowsCount(Grid grid, int value) => grid.SetValue(RowsCountProperty, value);

        private static void SetCount<T>(IList<T> definitions, int count, Func<T> create)
        {
            while (definitions.Count > count)
                definitions.RemoveAt(definitions.Count - 1);
            while (definitions.Count < count)
                definitions.Add(create());
        }
    }
}
