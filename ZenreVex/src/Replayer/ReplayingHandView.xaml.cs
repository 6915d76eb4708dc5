/*
 * Code-behind for the replayer hand view. It subscribes to the view model's street-card events
 * when DataContext changes and animates board cards: cards slide in when a street is dealt and
 * slide back when one is undone. After a slide-back it trims the view model's BoardCards. On each
 * size change it saves the width to the config, under a separate setting for the mini replayer,
 * and passes the new size to the view model.
 */
using ZenreVex.Common;
using Common;
using ZenreVex.Poker;
using ZenreVex.Replayer;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ZenreVex.Config;
using System.Windows.Media.Animation;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Interaction logic for ReplayingHandView.xaml
    /// </summary>
    public partial class ReplayingHandView : UserControl
    {
        public ReplayingHandView() => InitializeComponent();

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property.Name == "DataContext" && ViewModel != null)
            {
                this.ViewModel.StreetCardsAnimated += OnStreetCardsAnimated;
                this.ViewModel.StreetCardsBackAnimated += OnStreetCardsBackAnimated;
                // A new hand is laid out for the view's present size: SizeChanged comes only when
                // the size changes.
                if (ActualWidth > 0)
                    this.ViewModel.ReplayerSize = new Size(ActualWidth, ActualHeight);
            }
        }

        /// <summary>
        /// DataContext must be a ReplayerHandViewModel or null, because this property casts it
        /// directly.
        /// </summary>
        public ReplayerHandViewModel ViewModel => (ReplayerHandViewModel)DataContext;

        /// <summary>
        /// Each new card is hidden and then starts a translation from a leftward offset toward its
        /// slot.
        /// </summary>
        private void OnStreetCardsAnimated(Streets street)
        {
            try
            {
                if (street == Streets.Flop)
                {
                    // Flop card i starts 0.75·i card widths to the left; with a width of 40 the
                    // offsets are 0, -30 and -60.
                    for (var i = 0; i < 3; i++)
                    {
                        var itemContainer = BoardCardsItemsControl.ItemContainerGenerator.ContainerFromIndex(i).Cast<UIElement>();
                        if (itemContainer != null)
                        {
                            itemContainer.Opacity = 0;
                            itemContainer.AnimateTranslate(-ViewModel.BoardCardWidth * 0.75 * i, 0, 0, 0, EasingMode.EaseOut, EasingMode.EaseOut, 1, null, 200);
                        }
                    }
                }
                else
                {
                    // The container index is the street's numeric value minus one, so each
                    // street's enum value must be one more than the position of its card among the
                    // board cards.
                    var itemContainer = BoardCardsItemsControl.ItemContainerGenerator.ContainerFromIndex((int)street - 1).Cast<UIElement>();
                    if (itemContainer == null) return;
                    itemContainer.Opacity = 0;
                    itemContainer.AnimateTranslate(-ViewModel.BoardCardWidth * 0.75, 0, 0, 0, EasingMode.EaseOut, EasingMode.EaseOut, 1, null, 200);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so a failed animation leaves the cards
                // where they are.
                LogSessions.Replayer.LogException("in ReplayingHandView.OnStreetCardsAnimated", ex);
            }
        }

        /// <summary>
        /// Reverses the deal animation by sliding cards back to their leftward offsets, then
        /// removes them from the view model when the slide finishes.
        /// </summary>
        private void OnStreetCardsBackAnimated(Streets street)
        {
            if (street == Streets.Flop)
            {
                for (var i = 0; i < 3; i++)
                {
                    var itemContainer = BoardCardsItemsControl.ItemContainerGenerator.ContainerFromIndex(i).Cast<UIElement>();
                    double cardDistance = -ViewModel.BoardCardWidth * 0.75 * i;
                    // Each of the three completion callbacks clears the whole board, so the flop
                    // disappears as soon as any one of them finishes.
                    itemContainer.AnimateTranslate(0, 0, cardDistance, 0, EasingMode.EaseOut, EasingMode.EaseOut, 0, () => ViewModel.BoardCards = null, 200, delay: 50);
                }

                return;
            }

            var itemContainerNotLoaded = BoardCardsItemsControl.ItemContainerGenerator.ContainerFromIndex((int)street - 1).Cast<UIElement>();
            if (itemContainerNotLoaded == null) return;
            // Keeps the first (int)street − 1 cards, dropping this street's card and any cards
            // after it.
            itemContainerNotLoaded.AnimateTranslate(0, 0, -ViewModel.BoardCardWidth * 0.75, 0, EasingMode.EaseOut, EasingMode.EaseOut, 0, () => ViewModel.BoardCards = ViewModel.BoardCards.Take((int)street - 1).ToList(), 200,
                delay: 50);
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            var viewModel = ViewModel;

            // This skips calls made before the root grid has been measured, so a zero width is
            // never saved.
            if (ReplayerHandViewRootGrid != null && ReplayerHandViewRootGrid.ActualWidth > 0 && viewModel != null)
            {
                if (viewModel.IsMini)
                    ConfigReplayer.I.MiniReplayerWidth = ActualWidth;
                else
                    ConfigReplayer.I.ReplayerWidth = ActualWidth;

                // The config is saved on every size change.
                ConfigReplayer.I.Save();


                viewModel.ReplayerSize = new Size(ActualWidth, ActualHeight);
            }
        }
    }
}
