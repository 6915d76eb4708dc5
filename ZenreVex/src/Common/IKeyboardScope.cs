using System.Windows.Input;

namespace ZenreVex.Common
{
    /// <summary>
    /// A view model that handles the keys pressed in the element bound to it through
    /// KeyboardScopeHelper.KeyboardScope.
    /// </summary>
    public interface IKeyboardScope
    {
        /// <summary>
        /// True when the key was handled.
        /// </summary>
        bool OnKeyPressed(KeyEventArgs e);
    }
}
