/*
 * Drives a hand replayer's navigation buttons from the bound DataContext. Clicks are forwarded to
 * it as an observer, and which buttons are enabled is read back from it as a state provider.
 * UpdateButtons runs on three occasions: when the context changes, on the provider's StateUpdated
 * event, and after every forwarded click.
 */
using System.Windows;
using System.Windows.Controls;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Interaction logic for ReplayerNavigationView.xaml
    /// </summary>
    public partial class ReplayerNavigationView : UserControl
    {
        public ReplayerNavigationView()
        {
            InitializeComponent();
            // Unsubscribing from the old context stops a replaced provider from still refreshing
            // this control. The refresh runs even when the new context is null, which disables
            // every button.
            DataContextChanged += (s, e) =>
            {
                if (e.OldValue is IReplayerHandNavigationStateProvider old)
                    old.StateUpdated -= UpdateButtons;
                if (e.NewValue is IReplayerHandNavigationStateProvider state)
                    state.StateUpdated += UpdateButtons;
                UpdateButtons();
            };
        }

        private IReplayerHandNavigationObserver Observer => DataContext as IReplayerHandNavigationObserver;
        private IReplayerHandNavigationStateProvider State => DataContext as IReplayerHandNavigationStateProvider;

        /// <summary>Steps are enabled only where there is a state to go to; streets up to the hand's last.</summary>
        private void UpdateButtons()
        {
            // A hand whose LastStreet is Turn enables Flop and Turn but not River. Preflop needs
            // only a state.
            var state = State;
            PreviousButton.IsEnabled = ResetButton.IsEnabled = state != null && state.IsPreviousActionAvailable;
            NextButton.IsEnabled = SkipToEndButton.IsEnabled = state != null && state.IsNextActionAvailable;
            PreflopButton.IsEnabled = state != null;
            FlopButton.IsEnabled = state != null && state.LastStreet >= Streets.Flop;
            TurnButton.IsEnabled = state != null && state.LastStreet >= Streets.Turn;
            RiverButton.IsEnabled = state != null && state.LastStreet >= Streets.River;
        }

        private void OnResetClick(object sender, RoutedEventArgs e) => Act(() => Observer.OnReset());

        /// <summary>
        /// Availability is checked again at click time, so a click cannot step past either end of
        /// the hand.
        /// </summary>
        private void OnPreviousClick(object sender, RoutedEventArgs e) => Act(() => { if (State.IsPreviousActionAvailable) Observer.OnPreviousAction(); });

        private void OnNextClick(object sender, RoutedEventArgs e) => Act(() => { if (State.IsNextActionAvailable) Observer.OnNextAction(); });

        private void OnSkipToEndClick(object sender, RoutedEventArgs e) => Act(() => Observer.OnSkipToEnd());

        private void OnStreetClick(object sender, RoutedEventArgs e)
        {
            // Any sender other than the Flop, Turn or River button maps to Preflop.
            Streets street = sender == FlopButton ? Streets.Flop : sender == TurnButton ? Streets.Turn : sender == RiverButton ? Streets.River : Streets.Preflop;
            Act(() => Observer.OnSwitchStreet(street));
        }

        /// <summary>
        /// Does nothing unless the context implements both interfaces. Refreshing the buttons
        /// afterwards keeps them current even if the provider raises no event.
        /// </summary>
        private void Act(System.Action action)
        {
            if (Observer == null || State == null)
                return;
            action();
            UpdateButtons();
        }
    }
}
