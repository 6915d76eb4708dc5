using System.Windows;

namespace ZenreVex.Entities
{
    /// <summary>
    /// A table's client area in the units WPF draws in ("prescaled": screen pixels divided by the
    /// screen's scale). The poker table keeps its proportions inside the window; the gaps are the
    /// empty bands left and right (or above and below) of it, and the HUD is placed on the table itself.
    /// </summary>
    public class HudTableArea
    {
        public Rect PrescaledClientArea;
        public double PrescaledGapX;
        public double PrescaledGapY;

        /// <summary>The size of the table inside the client area, gaps excluded.</summary>
        public Size PrescaledClientAreaSize => new Size(PrescaledClientArea.Width - 2 * PrescaledGapX, PrescaledClientArea.Height - 2 * PrescaledGapY);
    }
}
