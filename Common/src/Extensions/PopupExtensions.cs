using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Common
{
    public static class PopupExtensions
    {
        /// <summary>The value equals default(T) (by the type's own equality).</summary>
        public static bool IsDefault<T>(this T value) where T : struct => EqualityComparer<T>.Default.Equals(value, default(T));

        /// <summary>Left and right get the first value, top and bottom the second (the other forms are in HandsExtensions).</summary>
        public static T WithMargin<T>(this T el, double horizontal, double vertical) where T : FrameworkElement
        {
            el.Margin = new Thickness(horizontal, vertical, horizontal, vertical);
            return el;
        }

        public static Grid AddRow(this Grid grid, GridUnitType unitType, double value = 1)
        {
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(value, unitType) });
            return grid;
        }

        /// <summary>Adds the child in the given cell (column first, as Grid.SetColumn/SetRow).</summary>
        public static Grid Add(this Grid grid, UIElement child, int column, int row)
        {
            Grid.SetColumn(child, column);
            Grid.SetRow(child, row);
            grid.Children.Add(child);
            return grid;
        }

        public static WrapPanel PackedIntoWrapPanel(this UIElement el)
        {
            return new WrapPanel { Children = { el } };
        }
    }
}
