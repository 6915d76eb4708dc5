using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Makes the notes edited in a window (of the player set by Player) saved when the window
    /// closes: before it closes, the keyboard focus leaves the window, so a note being edited
    /// commits (the note views save when they lose the focus).
    /// </summary>
    public class SaveNotesInWindowHelper
    {
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached(
            "Enabled", typeof(bool), typeof(SaveNotesInWindowHelper), new PropertyMetadata(false));

        public static readonly DependencyProperty PlayerProperty = DependencyProperty.RegisterAttached(
            "Player", typeof(PlayerAliasKey), typeof(SaveNotesInWindowHelper), new PropertyMetadata(default(PlayerAliasKey)));

        public static readonly DependencyProperty InstanceProperty = DependencyProperty.RegisterAttached(
            "Instance", typeof(SaveNotesInWindowHelper), typeof(SaveNotesInWindowHelper), new PropertyMetadata(null));

        public static bool GetEnabled(DependencyObject obj) => (bool)obj.GetValue(EnabledProperty);

        public static void SetEnabled(DependencyObject obj, bool value) => obj.SetValue(EnabledProperty, value);

        /// <summary>The player whose notes the window shows.</summary>
        public static void SetPlayer(DependencyObject obj, PlayerAliasKey value) => obj.SetValue(PlayerProperty, value);

        public static void SetInstance(DependencyObject obj, SaveNotesInWindowHelper value) => obj.SetValue(InstanceProperty, value);

        private readonly Window window;

        public SaveNotesInWindowHelper(Window window)
        {
            this.window = window;
            window.Closing += OnClosing;
        }

        private void OnClosing(object sender, CancelEventArgs e)
        {
            if (!GetEnabled(window) || !window.IsKeyboardFocusWithin)
                return;
            FocusManager.SetFocusedElement(window, null);
            Keyboard.ClearFocus();
        }
    }
}
