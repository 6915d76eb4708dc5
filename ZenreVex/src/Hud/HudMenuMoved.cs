using System.Windows;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Hud
{
    /// <summary>A HUD menu was dragged; menus with equal delta parameters on other tables follow it.</summary>
    public class HudMenuMoved : CompositePresentationEvent<HudMenuMovedEventArgs>
    {
    }

    public class HudMenuMovedEventArgs
    {
        public HudMenuLogical HudMenuLogical;

        /// <summary>The move relative to the table's prescaled client area.</summary>
        public Point Delta;
    }
}
