using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// An element and the rectangle it occupies.
    /// </summary>
    public class ElementSlot
    {
        public FrameworkElement Element;
        public Rect Bounds;

        public override string ToString()
        {
            return Bounds.ToString();
        }
    }
}
