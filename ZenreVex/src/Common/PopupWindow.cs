using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Borderless tool window for stat popups, hand lists and notes: opens beside the mouse
    /// pointer, fits its content and, unless turned off, scrolls it when it is too tall.
    /// </summary>
    public class PopupWindow : Window
    {
        /// <summary>Wrap the content in a scroll viewer when shown (default on).</summary>
        public bool EnableRootScrollViewer { get; set; } = true;

        public PopupWindow() : this(5, 5)
        {
        }

        /// <param name="offsetX">distance from the mouse pointer to the window's left edge</param>
        /// <param name="offsetY">distance from the mouse pointer to the window's top edge</param>
        public PopupWindow(double offsetX, double offsetY)
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;
            ShowInTaskbar = false;
            ShowActivated = false;
            Topmost = true;
            Background = Brushes.White;
            BorderBrush = Brushes.Gray;
            BorderThickness = new Thickness(1);
            WindowPositionHelper.SetToOpenNearMouseToFitMonitor(this, offsetX, offsetY);
        }

        protected override void OnSourceInitialized(System.EventArgs e)
        {
            if (EnableRootScrollViewer && Content is UIElement content && !(content is ScrollViewer))
            {
                Content = null;
                Content = new ScrollViewer
                {
                    Content = content,
                    VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled
                };
            }
            base.OnSourceInitialized(e);
        }

        public static PopupWindow Create(FrameworkElement content)
        {
            return new PopupWindow { Content = content };
        }

        /// <summary>The hand list limits its own height and scrolls itself.</summary>
        public static PopupWindow CreateHandsListPopup(FrameworkElement handListView)
        {
            return new PopupWindow { Content = handListView, EnableRootScrollViewer = false };
        }
    }
}
