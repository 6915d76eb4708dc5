using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Common
{
    /// <summary>Fluent helpers for building WPF elements in code.</summary>
    public static class HandsExtensions
    {
        public static T WithMargin<T>(this T el, double left, double top, double right, double bottom) where T : FrameworkElement
        {
            el.Margin = new Thickness(left, top, right, bottom);
            return el;
        }

        public static T WithMargin<T>(this T el, double uniform) where T : FrameworkElement
        {
            el.Margin = new Thickness(uniform);
            return el;
        }

        /// <summary>
        /// Null children are skipped, so callers can pass optional elements inline.
        /// </summary>
        public static T WithChildren<T>(this T panel, params UIElement[] children) where T : Panel
        {
            foreach (var child in children.Where(x => x != null))
                panel.Children.Add(child);
            return panel;
        }

        /// <summary>
        /// Returns the child, not the panel, unlike WithChildren.
        /// </summary>
        public static T AddChild<T>(this Panel panel, T child) where T : UIElement
        {
            panel.Children.Add(child);
            return child;
        }

        /// <summary>Adds the child in the column and row; spans of 0 are left at 1, a zIndex of 0 unset.</summary>
        public static T AddChild<T>(this Grid grid, T child, int column, int row = 0, int rowSpan = 0, int columnSpan = 0, int zIndex = 0) where T : UIElement
        {
            Grid.SetColumn(child, column);
            Grid.SetRow(child, row);
            if (rowSpan > 0) Grid.SetRowSpan(child, rowSpan);
            if (columnSpan > 0) Grid.SetColumnSpan(child, columnSpan);
            if (zIndex != 0) Panel.SetZIndex(child, zIndex);
            grid.Children.Add(child);
            return child;
        }

        public static TextBlock AddTextBlock(this Panel panel, string text)
        {
            return panel.AddChild(new TextBlock { Text = text });
        }

        /// <summary>
        /// Appends to any existing columns.
        /// </summary>
        public static Grid AddColumns(this Grid grid, int count, GridLength width)
        {
            for (int i = 0; i < count; i++)
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = width });
            return grid;
        }

        public static T Align<T>(this T el, HorizontalAlignment horizontal, VerticalAlignment vertical) where T : FrameworkElement
        {
            el.HorizontalAlignment = horizontal;
            el.VerticalAlignment = vertical;
            return el;
        }

        public static T AlignLeftCenter<T>(this T el) where T : FrameworkElement => el.Align(HorizontalAlignment.Left, VerticalAlignment.Center);
        public static T AlignRightCenter<T>(this T el) where T : FrameworkElement => el.Align(HorizontalAlignment.Right, VerticalAlignment.Center);
        public static T AlignRightTop<T>(this T el) where T : FrameworkElement => el.Align(HorizontalAlignment.Right, VerticalAlignment.Top);
        public static T AlignLeftTop<T>(this T el) where T : FrameworkElement => el.Align(HorizontalAlignment.Left, VerticalAlignment.Top);
        public static T AlignLeftBottom<T>(this T el) where T : FrameworkElement => el.Align(HorizontalAlignment.Left, VerticalAlignment.Bottom);
        public static T AlignToCenter<T>(this T el) where T : FrameworkElement => el.Align(HorizontalAlignment.Center, VerticalAlignment.Center);

        public static T AlignToLeft<T>(this T el) where T : FrameworkElement
        {
            el.HorizontalAlignment = HorizontalAlignment.Left;
            return el;
        }

        public static T WithForeground<T>(this T textBlock, string color) where T : TextBlock
        {
            textBlock.Foreground = color.ToBrush();
            return textBlock;
        }

        public static T WithOpacity<T>(this T el, double opacity) where T : UIElement
        {
            el.Opacity = opacity;
            return el;
        }

        public static T WithMaxHeight<T>(this T el, double maxHeight) where T : FrameworkElement
        {
            el.MaxHeight = maxHeight;
            return el;
        }

        /// <summary>"today 14:05", "yesterday 09:30", "3 days ago", then the date.</summary>
        public static string GetDaysString(this DateTime date)
        {
            // Counts calendar days and ignores times, so 23:59 yesterday to 00:01 today is 1.
            int days = (DateTime.Now.Date - date.Date).Days;
            if (days == 0)
                return "today " + date.ToString("HH:mm", CultureInfo.InvariantCulture);
            if (days == 1)
                return "yesterday " + date.ToString("HH:mm", CultureInfo.InvariantCulture);
            // Future dates give negative days and fall through to the plain date.
            if (days > 1 && days < 7)
                return days + " days ago";
            // The invariant culture keeps dots as separators in every locale.
            return date.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture);
        }

        /// <summary>No text and no embedded element.</summary>
        public static bool IsEmpty(this FlowDocument doc)
        {
            // Images and controls carry no text, so the text check alone would call them empty.
            var range = new TextRange(doc.ContentStart, doc.ContentEnd);
            // Looks only at InlineUIContainers directly inside top-level paragraphs.
            return string.IsNullOrWhiteSpace(range.Text) && !doc.Blocks.OfType<Paragraph>().Any(p => p.Inlines.OfType<InlineUIContainer>().Any());
        }
    }
}
