/*
 * Manages a chain of popup windows opened by hovering over a root element, and closes them when
 * the cursor leaves. Attached properties on elements and windows hold the links: a tree id (Guid)
 * shared by every window of one chain, the popup each element or window opened, the popup's root
 * element, the factory that builds it and the cursor position at opening. OnMouseHovered builds
 * the popup, tags it and its root with the tree id, links both the root and its enclosing window
 * to it, and subscribes OnMouseLeavePopup. Each leave handler hit-tests the cursor. If it is in
 * another window of the same tree, only the popups below that window close; otherwise the whole
 * tree closes, except pinned windows. When the root element is left, closing goes through
 * ActionDelayHelper, which is given a delay and a check lambda that re-reads the cursor position.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Common.Controls.AttachedEvents;
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Helps to manage parent-child relation between several popups which are children of #rootElement
    /// Also it helps to hide all popups after rootElement loses mouse hover
    /// Add OnMouseHovered to MouseOverDelayedEvent event to enable this features
    /// Use in combination with UserControlViewModelBase and rootElement mouse over event suscription in code-behind
    /// </summary>
    public class PopupTreeHelper
    {
        /// <summary>
        /// Tree id shared by every window and root element of one popup chain; the default
        /// Guid.Empty means the object belongs to no tree, and SetGuid and ClosePopupsTree both
        /// treat it that way.
        /// </summary>
        public static readonly DependencyProperty GuidProperty = DependencyProperty.RegisterAttached("Guid", typeof(Guid), typeof(PopupTreeHelper), new FrameworkPropertyMetadata(Guid.Empty));
        /// <summary>
        /// Set on each popup by OnMouseHovered to point back at the element whose hover opened it.
        /// </summary>
        public static readonly DependencyProperty ParentElementProperty = DependencyProperty.RegisterAttached("ParentElement", typeof(DependencyObject), typeof(PopupTreeHelper));
        /// <summary>
        /// On a root element and on its enclosing window, the popup opened from it;
        /// CloseAllChildPopups follows this link from window to window down the chain.
        /// </summary>
        public static readonly DependencyProperty ChildPopupWindowProperty = DependencyProperty.RegisterAttached("ChildPopupWindow", typeof(Window), typeof(PopupTreeHelper));
        /// <summary>
        /// Factory invoked by OnMouseHovered; returning null means no popup is opened for that
        /// hover.
        /// </summary>
        public static readonly DependencyProperty CreatePopupFuncProperty = DependencyProperty.RegisterAttached("CreatePopupFunc", typeof(Func<Window>), typeof(PopupTreeHelper));
        public static readonly DependencyProperty ParentDrawnElementProperty = DependencyProperty.RegisterAttached("ParentDrawnElement", typeof(object), typeof(PopupTreeHelper));
        /// <summary>
        /// Mouse cursor position when popup-window was shown.
        /// </summary>
        public static readonly DependencyProperty MouseLocationWhenOpenedProperty = DependencyProperty.RegisterAttached("MouseLocationWhenOpened", typeof(Point), typeof(PopupTreeHelper), new PropertyMetadata(new Point(default, default)));

        public static Point GetMouseLocationWhenOpened(DependencyObject obj)
        {
            return (Point)obj.GetValue(MouseLocationWhenOpenedProperty);
        }

        public static void SetMouseLocationWhenOpened(DependencyObject obj, Point value)
        {
            obj.SetValue(MouseLocationWhenOpenedProperty, value);
        }

        public static object GetParentDrawnElement(DependencyObject obj)
        {
            return obj.GetValue(ParentDrawnElementProperty);
        }

        public static void SetParentDrawnElement(DependencyObject obj, object value)
        {
            obj.SetValue(ParentDrawnElementProperty, value);
        }

        public static Func<Window> GetCreatePopupFunc(DependencyObject obj)
        {
            return (Func<Window>)obj.GetValue(CreatePopupFuncProperty);
        }

        public static void SetCreatePopupFunc(DependencyObject obj, Func<Window> value)
        {
            obj.SetValue(CreatePopupFuncProperty, value);
        }

        public static Guid GetGuid(DependencyObject obj)
        {
            return (Guid)obj.GetValue(GuidProperty);
        }

        public static void SetGuid(DependencyObject obj, Guid value)
        {
            obj.SetValue(GuidProperty, value);
        }

        public static DependencyObject GetParentElement(DependencyObject obj)
        {
            return (DependencyObject)obj.GetValue(ParentElementProperty);
        }

        public static void SetParentElement(DependencyObject obj, DependencyObject value)
        {
            obj.SetValue(ParentElementProperty, value);
        }

        public static Window GetChildPopupWindow(DependencyObject obj)
        {
            return (Window)obj.GetValue(ChildPopupWindowProperty);
        }

        public static void SetChildPopupWindow(DependencyObject obj, Window value)
        {
            obj.SetValue(ChildPopupWindowProperty, value);
        }
        /// <summary>
        /// Opens a new popup helper window which created by main popup window #(sender)
        /// </summary>
        /// <param name="sender">Main popup window which opens another popup</param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OnMouseHovered(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any sender that is not a UIElement throws InvalidCastException here, which the
                // catch below logs.
                var rootElement = (UIElement)sender;

                Window popup = null;
                // The loop body runs once; each break is just an early exit.
                while (true)
                {
                    // if rootElement already has child - exit
                    if ((popup = GetChildPopupWindow(rootElement)) != null && popup.IsVisible)
                        break;

                    // creates popup
                    popup = GetCreatePopupFunc(rootElement)();
                    // A root element without a factory makes the invocation above throw
                    // NullReferenceException, which is also caught and logged.
                    if (popup == null)
                        break;

                    // Runs before Show so the popup already carries the tree id when any leave
                    // handler compares ids.
                    SetGuid(rootElement, popup);
                    SetParentElement(popup, rootElement);
                    // Replaces any earlier link, so a popup that was hidden (the visibility test
                    // above let the loop go on) is no longer reachable from the root.
                    SetChildPopupWindow(rootElement, popup);
                    // Stores the cursor's screen position at the moment the popup opens.
                    SetMouseLocationWhenOpened(popup, MouseHelper.GetMousePositionOnScreen());

                    // Linking the enclosing window as well lets CloseAllChildPopups walk window,
                    // popup, its popup and so on. Example: a root inside popup A opens B, so A's
                    // ChildPopupWindow becomes B.
                    var parentWindow = rootElement.FindParentWindow();
                    if (parentWindow != null)
                        SetChildPopupWindow(parentWindow, popup);

                    // #OnMouseLeavePopup can be called from not seated root-element since it's attached to event from parent #popup as well
                    MouseLeaveDelayed.AddMouseLeaveDelayedHandler(popup, OnMouseLeavePopup);

                    // Shown only after the id, links and leave handler are in place.
                    popup.Show();
                    break;
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so a broken factory never escapes the
                // event handler.
                LogSessions.Main.LogExceptionUnique("in PopupTreeHelper.OnMouseHovered", ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OnMouseLeavePopup(object sender, RoutedEventArgs e)
        {
            // The sender is the popup window whose delayed mouse-leave fired.
            var window = (Window)sender;
            var id = GetGuid(window);
            while (true)
            {
                var element = HitTestHelper.GetElementUnderMouse();
                // Nothing of the application is under the cursor, so the whole tree closes.
                if (element == null)
                {
                    ClosePopupsTree(id);
                    break;
                }

                // The cursor is back on the element that opened this popup, so everything stays
                // open.
                if (object.Equals(GetChildPopupWindow(element), window))
                    return;

                // The cursor moved into another window of the same tree: only popups chained below
                // that window close. Example: leaving child B back into A closes B and its
                // descendants but keeps A.
                var parentWindow = element.FindParentWindow();
                if (parentWindow != null)
                {
                    var guid = GetGuid(parentWindow);
                    if (guid.Equals(id))
                    {
                        CloseAllChildPopups(parentWindow);
                        break;
                    }
                }

                // The cursor is over an element outside the tree, so the whole tree closes.
                ClosePopupsTree(id);
                break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async void OnMousLeaveRootElement(object sender, MouseEventArgs e)
        {
            // Hit-test result taken when the leave event fires; the check lambdas below repeat it
            // after the delay.
            var element = HitTestHelper.GetElementUnderMouse();
            var rootElement = (DependencyObject)sender;
            // Guid.Empty when this root never opened a popup, in which case ClosePopupsTree does
            // nothing.
            var guid = GetGuid(rootElement);
            if (element == null)
            {
                // Cursor left the application: schedule closing the whole tree. The check returns
                // true if the cursor is still nowhere, the root has no popup, or the cursor is not
                // inside that popup's window.
                await ActionDelayHelper.ExecuteWithDelayAsync(() => ClosePopupsTree(guid), () =>
                {
                    var elementUnderMouse = HitTestHelper.GetElementUnderMouse();
                    if (elementUnderMouse == null)
                    {
                        return true;
                    }

                    var popup = GetChildPopupWindow(rootElement);
                    if (popup == null)
                    {
                        return true;
                    }

                    return !object.Equals(elementUnderMouse.FindParentWindow(), popup);
                }, GetDelayMs(null));
            }
            else
            {
                if (!object.Equals(GetChildPopupWindow(element), rootElement))
                {
                    // Cursor is in a window of the same tree, such as the window holding the root:
                    // close only the popups below the root, and the check returns true only while
                    // the cursor is not inside the root's popup.
                    var parentWindow = element.FindParentWindow();
                    if (parentWindow != null && GetGuid(parentWindow).Equals(guid))
                    {
                        var childPopup = GetChildPopupWindow(rootElement);
                        if (childPopup != null)
                        {
                            await ActionDelayHelper.ExecuteWithDelayAsync(() => CloseAllChildPopups(rootElement),
                                () =>
                                {
                                    var elementUnderMouse = HitTestHelper.GetElementUnderMouse();
                                    Window window = null;
                                    if (elementUnderMouse != null)
                                    {
                                        window = elementUnderMouse.FindParentWindow();
                                    }
                                    return !object.Equals(window, childPopup);
                                }, GetDelayMs(childPopup));
                        }
                    }
                    else
                    {
                        // Cursor is over a window of another tree or none: schedule closing the
                        // whole tree, with a check that returns true only while the cursor is
                        // outside the root's popup.
                        var popup = GetChildPopupWindow(rootElement);
                        if (popup != null)
                        {
                            await ActionDelayHelper.ExecuteWithDelayAsync(() => ClosePopupsTree(guid), () =>
                            {
                                var elementUnderMouse = HitTestHelper.GetElementUnderMouse();
                                Window window = null;
                                if (elementUnderMouse != null)
                                {
                                    window = elementUnderMouse.FindParentWindow();
                                }
                                return !object.Equals(window, popup);
                            }, GetDelayMs(popup));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Is mouse over window of popup-tree?
        /// </summary>
        /// <param name="popupTreeGuid">Unique guid id of window of popup-tree</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsMouseOverPopupTree(Guid popupTreeGuid)
        {
            // Returns false when no element is under the cursor or when its window carries a
            // different id, including Guid.Empty.
            var element = HitTestHelper.GetElementUnderMouse();
            if (element == null)
            {
                return false;
            }

            // Compares the id stored on the window that holds the element under the cursor.
            var window = element.FindParentWindow();
            return window != null && GetGuid(window) == popupTreeGuid;
        }

        /// <summary>
        /// Writes popup-tree guid to popupWindow and rootElement
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetGuid(DependencyObject rootElement, Window popupWindow)
        {
            Window parentWindow;
            Guid guid;
            while (true)
            {
                // Reuses the enclosing window's tree id so nested popups join one tree; otherwise
                // a new id starts a tree. Example: a root in a plain window gets new id G, and a
                // root inside a popup tagged G passes G on to its child.
                if ((parentWindow = rootElement.FindParentWindow()) != null && GetGuid(parentWindow) != Guid.Empty)
                {
                    guid = GetGuid(parentWindow);
                    break;
                }

                guid = Guid.NewGuid();
                break;
            }
            // Both ends get the id: leave handlers read it from the root, ClosePopupsTree matches
            // it on windows.
            SetGuid(rootElement, guid);
            SetGuid(popupWindow, guid);
        }

        /// <summary>
        /// Closes all not pinned windows of the popup-tree with matching guid
        /// </summary>
        /// <param name="guid">Guid of the popup-tree to close</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ClosePopupsTree(Guid guid)
        {
            // Untagged windows report Guid.Empty, so without this guard an Empty id would close
            // every unpinned window that belongs to no tree.
            if (guid != Guid.Empty)
            {
                AppWindowsHelper.CloseWindows(x => GetGuid(x) == guid && !PinableWindowHelper.GetIsPinned(x));
            }
        }

        /// <summary>
        /// Useful for ActionOnMouseLeave and CustomAction in ContextMenus
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CloseAllChildPopupsOfParentWindow(DependencyObject el)
        {
            // The element's enclosing window may be null, and CloseAllChildPopups ignores null.
            CloseAllChildPopups(el.FindParentWindow());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CloseAllChildPopups(DependencyObject obj)
        {
            if (obj != null)
            {
                var popupWindow = GetChildPopupWindow(obj);
                // Walks the chain until a window has no ChildPopupWindow; a pinned window stays
                // open, but the walk still follows its link to the popups below it.
                for (; popupWindow != null; popupWindow = GetChildPopupWindow(popupWindow))
                    PinableWindowHelper.CloseIfNotPinned(popupWindow);
            }
        }

        /// <summary>
        /// Default delay, 300 ms, that the leave handlers pass to ActionDelayHelper through
        /// GetDelayMs.
        /// </summary>
        public const int BaseClosingPopupsDelaysMs = 300;

        /// <summary>
        /// Useful to delay actions like window hiding for some time to let user go to the child popup window
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetDelayMs(Window wnd, int baseDelayMs = BaseClosingPopupsDelaysMs)
        {
            // The window argument is not read; the result is always baseDelayMs.
            return baseDelayMs;
        }

        /// <summary>
        /// Useful to delay closing popup windows because of visual convenience.
        /// User can hover mouse on another element near popup window but not over popup window.
        /// We disaply closing popup window with some delay if user hovered another element.
        /// It add visual comfort for users.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetDelayMs(double popupX, double popupY, double popupWidth, double popupHeight, Point initialMousePosition, Point currentMousePosition, int baseDelayMs)
        {
            // The geometry and mouse arguments are not read; the result is always baseDelayMs.
            return baseDelayMs;
        }
    }
}
