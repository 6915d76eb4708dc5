using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The main popup's root: one tab per stat page of the popup profile (the pages are placed in it
    /// by the logical tree). Its context menu switches game type and popup profile (DataContext:
    /// MainPopupViewModel).
    /// </summary>
    public class MainPopupView : TabControl
    {
        public static readonly DependencyProperty TabsPlacementProperty = DependencyProperty.Register(
            "TabsPlacement", typeof(PopupTabsPlacement), typeof(MainPopupView), new PropertyMetadata(default(PopupTabsPlacement)));

        /// <summary>Whether switching tabs is animated; off in popups, which are rebuilt often.</summary>
        public static readonly DependencyProperty IsContentSwitchAnimatedProperty = DependencyProperty.Register(
            "IsContentSwitchAnimated", typeof(bool), typeof(MainPopupView), new PropertyMetadata(true));

        public PopupTabsPlacement TabsPlacement
        {
            get => (PopupTabsPlacement)GetValue(TabsPlacementProperty);
            set => SetValue(TabsPlacementProperty, value);
        }

        public bool IsContentSwitchAnimated
        {
            get => (bool)GetValue(IsContentSwitchAnimatedProperty);
            set => SetValue(IsContentSwitchAnimatedProperty, value);
        }

        public MainPopupView()
        {
            var switchView = new SwitchProfileGametypeDialogView();
            switchView.SetBinding(DataContextProperty, new Binding(nameof(MainPopupViewModel.SwitchDialog)));
            ContextMenu = new ContextMenu { Items = { new MenuItem { Header = "Game type and popup profile", Items = { switchView } } } };
        }
    }
}
