using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// The replayer window (DataContext a ReplayerWindowViewModel): the hands list with its
    /// filter on the left, the replayed hand with its navigation on the right.
    /// </summary>
    public class ReplayerWindow : Window
    {
        public ReplayerWindow(ReplayerWindowViewModel viewModel)
        {
            Title = "Replayer";
            Width = 1100;
            Height = 700;
            DataContext = viewModel;

            var list = new ListBox { Width = 260 };
            list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(ReplayerWindowViewModel.Hands)));
            // TwoWay lets a click in the list set SelectedItem, and lets the view model move the
            // selection.
            list.SetBinding(Selector.SelectedItemProperty, new Binding(nameof(ReplayerWindowViewModel.SelectedItem)) { Mode = BindingMode.TwoWay });

            var filter = new StackPanel { Orientation = Orientation.Horizontal };
            var vpip = new CheckBox { Content = "VPIP", Margin = new Thickness(2) };
            // IsChecked binds two-way by default. The filter takes effect only through Apply.
            vpip.SetBinding(ToggleButton.IsCheckedProperty, new Binding(nameof(ReplayerWindowViewModel.OnlyHeroVpip)));
            var showdown = new CheckBox { Content = "Showdown", Margin = new Thickness(2) };
            showdown.SetBinding(ToggleButton.IsCheckedProperty, new Binding(nameof(ReplayerWindowViewModel.OnlyShowdown)));
            filter.Children.Add(vpip);
            filter.Children.Add(showdown);
            filter.Children.Add(new Button { Content = "Apply", Margin = new Thickness(2), Command = viewModel.ApplyFilterCommand });
            filter.Children.Add(new Button { Content = "Clear", Margin = new Thickness(2), Command = viewModel.ClearFilterCommand });
            var more = new Button { Content = "More hands", Command = viewModel.LoadMoreCommand };

            // Children are added after their docks are set, and the list goes in last so it fills
            // the space left between filter and button.
            var left = new DockPanel();
            DockPanel.SetDock(filter, Dock.Top);
            DockPanel.SetDock(more, Dock.Bottom);
            left.Children.Add(filter);
            left.Children.Add(more);
            left.Children.Add(list);

            var replayer = new ReplayingHandView();
            // The hand view and the navigation share the same Replayer view model.
            replayer.SetBinding(DataContextProperty, new Binding(nameof(ReplayerWindowViewModel.Replayer)));
            var navigation = new ReplayerNavigationView();
            navigation.SetBinding(DataContextProperty, new Binding(nameof(ReplayerWindowViewModel.Replayer)));
            var right = new DockPanel();
            DockPanel.SetDock(navigation, Dock.Bottom);
            // Navigation docks at the bottom first, so the hand view fills the rest.
            right.Children.Add(navigation);
            right.Children.Add(replayer);

            var root = new DockPanel();
            DockPanel.SetDock(left, Dock.Left);
            // The right panel, added last, fills whatever the left panel leaves.
            root.Children.Add(left);
            root.Children.Add(right);
            Content = root;
        }
    }
}
