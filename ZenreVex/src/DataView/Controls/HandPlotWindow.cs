using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ZenreVex.Replayer;

namespace ZenreVex.DataView.Controls
{
    /// <summary>
    /// The hand plot window (DataContext a HandPlotWindowViewModel): previous / next hand, the
    /// replayer with its navigation, the players and the streets.
    /// </summary>
    public class HandPlotWindow : Window
    {
        public HandPlotWindow()
        {
            // The window's DataContext must be a HandPlotWindowViewModel; the bindings below use
            // its property names.
            Width = 900;
            Height = 650;
            SetBinding(TitleProperty, new Binding(nameof(HandPlotWindowViewModel.Title)));

            var buttons = new StackPanel { Orientation = Orientation.Horizontal };
            // Child 0 is bound to the previous-hand command and child 1 to the next-hand command,
            // so the add order must stay.
            buttons.Children.Add(new Button { Content = "<", Width = 40, Margin = new Thickness(4) });
            buttons.Children.Add(new Button { Content = ">", Width = 40, Margin = new Thickness(4) });
            ((Button)buttons.Children[0]).SetBinding(Button.CommandProperty, new Binding(nameof(HandPlotWindowViewModel.PreviousCommand)));
            ((Button)buttons.Children[1]).SetBinding(Button.CommandProperty, new Binding(nameof(HandPlotWindowViewModel.NextCommand)));

            var replayer = new ReplayingHandView { MinHeight = 350 };
            // The replayer and its navigation get the same Replayer object as their DataContext.
            replayer.SetBinding(DataContextProperty, new Binding(nameof(HandPlotWindowViewModel.Replayer)));
            var navigation = new ReplayerNavigationView();
            navigation.SetBinding(DataContextProperty, new Binding(nameof(HandPlotWindowViewModel.Replayer)));

            var players = new ItemsControl();
            players.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(HandPlotWindowViewModel.Players)));
            var streets = new ItemsControl();
            streets.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(HandPlotWindowViewModel.StreetRows)));

            // A DockPanel docks children in the order they are added, and the last child takes the
            // rest of the space. Navigation comes before streets, so it sits at the very bottom.
            // The replayer fills what is left.
            var root = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Top);
            DockPanel.SetDock(navigation, Dock.Bottom);
            DockPanel.SetDock(players, Dock.Right);
            DockPanel.SetDock(streets, Dock.Bottom);
            root.Children.Add(buttons);
            root.Children.Add(navigation);
            root.Children.Add(streets);
            root.Children.Add(players);
            root.Children.Add(replayer);
            Content = root;
        }
    }
}
