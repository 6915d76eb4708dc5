using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZenreVex.DataView.Controls
{
    /// <summary>The "marked" tag a hand view shows on a hand the user marked.</summary>
    public class MarkedHandLabelView : Border
    {
        public MarkedHandLabelView()
        {
            Background = new SolidColorBrush(Color.FromArgb(0xC0, 0xE0, 0x60, 0x30));
            CornerRadius = new CornerRadius(2);
            Padding = new Thickness(4, 0, 4, 0);
            Child = new TextBlock { Text = "marked", FontSize = 10, Foreground = Brushes.White };
        }
    }
}
