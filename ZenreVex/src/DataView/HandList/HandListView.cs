using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ZenreVex.Model;

namespace ZenreVex.DataView.HandList
{
    /// <summary>
    /// A scrolled column of hand views for a HandViewsLazyCollection (its DataContext); scrolling
    /// to the end loads the next portion.
    /// </summary>
    public class HandListView : ScrollViewer
    {
        public const double RestrictedHeight = 400;
        private readonly StackPanel panel = new StackPanel();
        private HandViewsLazyCollection hands;

        public HandListView()
        {
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            Content = panel;
            // The handler is subscribed before the default DataContext below is set, so that first
            // collection is attached too.
            DataContextChanged += (s, e) => Attach(e.NewValue as HandViewsLazyCollection);
            ScrollChanged += OnScrollChanged;
            // An empty list until one is given: a hands container adds the new hands to it.
            DataContext = new HandViewsLazyCollection(new List<HandViewProps>());
        }

        public static HandListView Create(List<HandIdViewProps> handIds)
        {
            var collection = new HandViewsLazyCollection(handIds);
            var view = new HandListView { DataContext = collection };
            // Not awaited. The collection is already attached through the initializer above, so
            // the loaded hands arrive through CollectionChanged.
            var _ = collection.LoadFirstPortion();
            return view;
        }

        public static HandListView Create(IEnumerable<HandViewProps> hands)
        {
            return new HandListView { DataContext = new HandViewsLazyCollection(hands) };
        }

        public HandListView RestrictHeight()
        {
            MaxHeight = RestrictedHeight;
            return this;
        }

        private void Attach(HandViewsLazyCollection collection)
        {
            // Unsubscribing keeps a replaced collection from inserting into this panel.
            if (hands != null)
                hands.CollectionChanged -= OnCollectionChanged;
            hands = collection;
            panel.Children.Clear();
            if (hands == null)
                return;
            hands.CollectionChanged += OnCollectionChanged;
            for (int i = 0; i < hands.Count; i++)
                panel.Children.Add(CreateHandView(hands[i], i));
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Runs the panel change on the view's thread, whichever thread raised the event. Panel
            // child indexes mirror the collection indexes.
            Dispatcher.Invoke(() =>
            {
                if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    for (int i = 0; i < e.NewItems.Count; i++)
                        panel.Children.Insert(e.NewStartingIndex + i, CreateHandView((HandViewProps)e.NewItems[i], e.NewStartingIndex + i));
                }
                else if (e.Action == NotifyCollectionChangedAction.Remove)
                {
                    panel.Children.RemoveRange(e.OldStartingIndex, e.OldItems.Count);
                }
                else
                {
                    // Any other change, such as a reset, rebuilds the whole panel from the
                    // collection.
                    Attach(hands);
                }
            });
        }

        private static HandView CreateHandView(HandViewProps props, int index)
        {
            var view = new HandView(props);
            // Every view but the first gets a separator.
            if (index > 0)
                view.ShowSeparator();
            string player = props.ProvidePlayerInFocus();
            // The quick-note menu needs both a focused player and note groups.
            if (player != null && props.Context.NoteGroups != null)
                view.ShowQuickNoteMenu(props.Context.NoteGroups, PlayerAliasKey.FromSinglePlayer(player, props.Hand.Room));
            return view;
        }

        private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Within one pixel of the bottom counts as the end. The next portion is loaded without
            // awaiting.
            if (hands != null && hands.HasMoreItems && VerticalOffset >= ScrollableHeight - 1)
            {
                var _ = hands.LoadNextPortion();
            }
        }
    }
}
