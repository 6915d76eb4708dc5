/*
 * Builds the WPF element for one badge. A text badge becomes a Border holding a styled TextBlock.
 * An image badge becomes a square Border whose side comes from the configured badge size.
 * DisplayTooltip must be set before GetRootView, which adds the badge name as tooltip only when it
 * is true.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;
using Border = System.Windows.Controls.Border;

namespace ZenreVex.DataView
{
    public class BadgeViewLogical : FrameworkElementLogical
    {
        private readonly Badge badge;
        public static ImageCache ImageCache;
        public bool DisplayTooltip;

        static BadgeViewLogical()
        {
            ImageCache = Workflow.Get<ImageCache>();
        }

        public BadgeViewLogical(Badge badge)
        {
            this.badge = badge;
        }

        public override FrameworkElement GetRootView()
        {
            // Text badges take no configured size, so their border fits the styled text.
            if (badge.IsText)
            {
                return new Border
                {
                    Child = new TextBlock { Text = badge.Text }.WithFontOptions(badge.FontOptions),
                    Background = badge.Background.ToBrush(),
                    ToolTip = DisplayTooltip ? badge.Name : null
                }.WithBorderOptions(badge.Border);
            }

            Border imageBorder = new Border().WithBorderOptions(badge.Border);
            imageBorder.Height = ConfigDataViewGeneral.I.BadgesSize;
            imageBorder.Width = ConfigDataViewGeneral.I.BadgesSize;

            // The image loads only when ImageFileName is set and a file exists at ImageFilePath.
            // Otherwise the border keeps its background and border options and has no child.
            Image image = badge.ImageFileName != null && File.Exists(badge.ImageFilePath)
                ? new Image { Source = new BitmapImage(new System.Uri(badge.ImageFilePath)) }
                : null;
            imageBorder.Child = image;
            imageBorder.Background = badge.Background.ToBrush();

            if (DisplayTooltip)
            {
                imageBorder.ToolTip = badge.Name;
            }

            return imageBorder;
        }

        public override string ToString()
        {
            // The null-conditional keeps ToString working when no badge is set, giving "[B: ]".
            return $"[B: {badge?.Name}]";
        }
    }
}
