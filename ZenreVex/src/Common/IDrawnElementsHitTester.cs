using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>An element that draws parts itself (in OnRender) and tells which part is at a point.</summary>
    public interface IDrawnElementsHitTester
    {
        /// <returns>the drawn part at the point (element coordinates), or null</returns>
        object GetHitedDrawnElement(Point point);
    }
}
