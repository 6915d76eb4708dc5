using System.Windows;
using System.Windows.Documents;

namespace ZenreVex.DataView
{
    public partial class PreflopDiagramT5Lines : Adorner
    {
        public PreflopDiagramT5Lines(UIElement adornedElement) : base(adornedElement)
        {
            // The lines are drawn over the grid; mouse input goes to the cells beneath.
            IsHitTestVisible = false;
        }
    }
}
