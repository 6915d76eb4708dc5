/*
 * Lets an element forward key presses to an IKeyboardScope set through an attached property: once
 * a non-null scope is assigned, the element becomes focusable, takes keyboard focus on mouse down,
 * and passes unhandled KeyDown events to the scope, marking them handled when OnKeyPressed returns
 * true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenreVex.Common
{


    //usage
    //<ListBox KeyboardScopeHelper.KeyboardScope="{Binding ListKeyboardScope}"/>


    public class KeyboardScopeHelper
    {
        /// <summary>
        /// MouseDown bubbles, so nested scoped elements see the same args object; remembering it
        /// lets only the first, innermost element take focus.
        /// </summary>
        static MouseButtonEventArgs _lastMouseDown;
        public static readonly DependencyProperty KeyboardScopeProperty =
            DependencyProperty.RegisterAttached("KeyboardScope", typeof(IKeyboardScope), typeof(KeyboardScopeHelper), new PropertyMetadata(null, OnChanged));

        public static IKeyboardScope GetKeyboardScope(DependencyObject obj) => (IKeyboardScope)obj.GetValue(KeyboardScopeProperty);

        public static void SetKeyboardScope(DependencyObject obj, IKeyboardScope value) => obj.SetValue(KeyboardScopeProperty, value);

        static void OnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is null)
            {
                return;
            }

            var el = (UIElement)d;
            el.Focusable = true;
            el.MouseDown += (s, e1) =>
            {
                if (e1 != _lastMouseDown)
                {
                    _lastMouseDown = e1;
                    Keyboard.Focus(el);
                }
            };
            el.KeyDown += (s, e1) =>
            {
                if (e1.Handled)
                    return;

                // Keys typed into a TextBox inside the element never reach the scope.
                if (e1.OriginalSource is TextBox)
                {
                    return;
                }

                // The scope is read at key time, so a later reassignment of the property is picked
                // up.
                if (GetKeyboardScope(el).OnKeyPressed(e1))
                {
                    e1.Handled = true;
                }
            };

        }
    }
}
