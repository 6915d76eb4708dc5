/*
 * Shows a raw hand history in a window of its own. The one implementation builds a fixed-size
 * window whose only content is a read-only text box that scrolls both ways.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    public interface IShowHandHistoryService
    {
        /// <summary>Shows the hand history text; modal when asked.</summary>
        void ShowHandHistory(string handHistory, bool isModal);
    }

    /// <summary>Shows a hand history in a window with a read-only, selectable text box.</summary>
    public class ShowHandHistoryService : IShowHandHistoryService
    {
        public void ShowHandHistory(string handHistory, bool isModal)
        {
            var window = new Window
            {
                Title = Properties.Poker.HandHistory,
                Width = 600,
                Height = 500,
                Content = new TextBox
                {
                    Text = handHistory,
                    IsReadOnly = true,
                    AcceptsReturn = true,
                    VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Auto
                }
            };
            // ShowDialog blocks the caller until the window closes; Show returns at once and
            // leaves the window open.
            if (isModal)
                window.ShowDialog();
            else
                window.Show();
        }
    }
}
