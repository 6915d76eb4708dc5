using System.Windows;
using Microsoft.Practices.Prism.Events;
using ZenreVex.DataView;

namespace ZenreVex.Hud
{
    /// <summary>
    /// A HUD panel was dragged; panels with equal delta parameters on other tables follow it.
    /// </summary>
    public class StatPageItemMovedInHud : CompositePresentationEvent<StatPageItemMovedInHudEventArgs>
    {
    }

    public class StatPageItemMovedInHudEventArgs
    {
        public StatPageItemViewLogical StatPageItemViewLogical;
        /// <summary>The move as a fraction of the table's client area.</summary>
        public Point Delta;
    }
}
