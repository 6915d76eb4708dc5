using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace ZenreVex.DataView
{
    public partial class PreflopDiagramCardsMarkers : Adorner
    {
        public PreflopDiagramCardsMarkers(UIElement adornedElement) : base(adornedElement)
        {
            // The labels sit outside the grid, on the popup's background, in the diagram's muted grey.
            IsHitTestVisible = false;
            foregroundBrush = Brushes.Gray;
        }
    }
}
