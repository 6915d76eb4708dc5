/*
 * Sets up a hover-triggered popup tree on a UI element or content element. Each constructor
 * registers the popup window factory, enables hover tracking with the shared hover handler,
 * optionally sets a custom delay, and adds the handler for leaving the root element. Both
 * overloads do the same steps for the two element types.
 */
using System;
using System.Windows;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    public class PopupTreeController
    {
        private readonly Func<Window> m_getPopupWindowFunc;

        /// <param name="mouseHoverDelayMs">set to 0 to use default value</param>
        public PopupTreeController(UIElement el, Func<Window> getPopupWindowFunc, int mouseHoverDelayMs = 0)
        {
            PopupTreeHelper.SetCreatePopupFunc(el, getPopupWindowFunc);
            MouseHovering.SetEnable(el, true);
            MouseHovering.AddMouseHoverHandler(el, PopupTreeHelper.OnMouseHovered);
            // A delay of 0 keeps the default hover delay.
            if (mouseHoverDelayMs != 0) MouseHovering.SetDelayMs(el, mouseHoverDelayMs);
            // Lets the popup tree react when the pointer leaves the root element.
            el.MouseLeave += PopupTreeHelper.OnMousLeaveRootElement;
        }

        /// <param name="mouseHoverDelayMs">set to 0 to use default value</param>
        public PopupTreeController(FrameworkContentElement el, Func<Window> getPopupWindowFunc, int mouseHoverDelayMs = 0)
        {
            PopupTreeHelper.SetCreatePopupFunc(el, getPopupWindowFunc);
            MouseHovering.SetEnable(el, true);
            MouseHovering.AddMouseHoverHandler(el, PopupTreeHelper.OnMouseHovered);
            if (mouseHoverDelayMs != 0) MouseHovering.SetDelayMs(el, mouseHoverDelayMs);
            el.MouseLeave += PopupTreeHelper.OnMousLeaveRootElement;
        }
    }
}
