using System.Collections.Concurrent;
using System.Windows;
using System.Windows.Media;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Shapes of a split preflop cell: the raise part is the triangle below the diagonal from the
    /// top-left to the bottom-right corner, the call part the triangle above it; the call part may
    /// take an ellipse in the lower-right quarter where its hand count is written. Frozen and kept
    /// per cell edge and cell.
    /// </summary>
    public static class PreflopDiagramGeomertiesCache
    {
        private static readonly ConcurrentDictionary<(int kind, double edge, int cell), Geometry> Cache = new ConcurrentDictionary<(int, double, int), Geometry>();

        public static Geometry GetRaiseTriangle(PreflopDiagramCellRenderData cell) =>
            Cache.GetOrAdd((0, cell.CellEdge, cell.CellNmb), k => CreateRaiseTriangle(cell.CellEdge, cell.Column * cell.CellEdge, cell.Row * cell.CellEdge));

        public static Geometry GetCallTriangle(PreflopDiagramCellRenderData cell) =>
            Cache.GetOrAdd((1, cell.CellEdge, cell.CellNmb), k => CreateCallTriangle(cell.CellEdge, cell.Column * cell.CellEdge, cell.Row * cell.CellEdge));

        public static Geometry GetCallTriangleWithEllipse(PreflopDiagramCellRenderData cell) =>
            Cache.GetOrAdd((2, cell.CellEdge, cell.CellNmb), k => CreateCallWithEllipseGeometry(cell.CellEdge, cell.Column * cell.CellEdge, cell.Row * cell.CellEdge));

        public static Geometry CreateRaiseTriangle(double edge, double x, double y) =>
            Triangle(new Point(x, y), new Point(x, y + edge), new Point(x + edge, y + edge));

        public static Geometry CreateCallTriangle(double edge, double x, double y) =>
            Triangle(new Point(x, y), new Point(x + edge, y), new Point(x + edge, y + edge));

        public static Geometry CreateCallWithEllipseGeometry(double edge, double x, double y)
        {
            var geometry = new CombinedGeometry(GeometryCombineMode.Union, CreateCallTriangle(edge, x, y),
                new EllipseGeometry(new Point(x + edge * 3 / 4, y + edge * 3 / 4), edge / 4.5, edge / 4.5));
            geometry.Freeze();
            return geometry;
        }

        private static Geometry Triangle(Point a, Point b, Point c)
        {
            var geometry = new PathGeometry(new[] { new PathFigure(a, new[] { new PolyLineSegment(new[] { b, c }, false) }, true) });
            geometry.Freeze();
            return geometry;
        }
    }
}
