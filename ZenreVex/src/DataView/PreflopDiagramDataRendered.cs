/*
 * Draws a grid of preflop diagram cells straight onto the element in OnRender and maps a pointer
 * position back to the cell, or cell half, beneath it. Each cell is a square placed at Column ×
 * CellEdge, Row × CellEdge and is filled with the raise colour, the call colour, or split into a
 * raise shape and a call shape taken from PreflopDiagramGeomertiesCache. Brushes for fills and
 * labels are looked up by name in the shared BrushCache. GetHitedDrawnElement returns a
 * PreflopDiagramCellDrawnElement naming the hands hit and whether they are raise hands.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace ZenreVex.DataView
{
    public class PreflopDiagramDataRendered : FrameworkElement, IDrawnElementsHitTester
    {
        /// <summary>
        /// Side length of one square cell; rendering multiplies it by Column and Row, while hit
        /// testing uses each cell's own CellEdge instead.
        /// </summary>
        public double CellEdge { get; set; }
        public List<PreflopDiagramCellRenderData> Cells;
        private readonly global::Common.BrushCache BrushCache;
        private Typeface _typeface;

        public PreflopDiagramDataRendered(List<PreflopDiagramCellRenderData> cells, double cellEdge, global::Common.BrushCache brushCache, PreflopDiagramSize size)
        {
            CellEdge = cellEdge;
            this.Cells = cells;
            this.BrushCache = brushCache;
            this._typeface = new Typeface(FontProvider.Arial, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
            // Adorners are attached on Loaded, once the element is in the visual tree, using the
            // size given here.
            this.Loaded += (s, e) => PreflopDiagramHelper.SetAdorners(this, size);
        }

        protected override void OnRender(DrawingContext dc)
        {
            foreach (var cell in Cells)
            {
                FormattedText formattedText;
                if (cell.IsRaiseOnlyCell)
                {
                    dc.DrawRectangle(BrushCache.GetBrush(cell.RaiseColor), null, new Rect(cell.Column * CellEdge, cell.Row * CellEdge, CellEdge, CellEdge));
                    if (cell.RaiseHandsCountString != null)
                    {
                        formattedText = GetFormattedText(cell.RaiseHandsCountString, cell.RaiseHandsCountBrush, cell.RaiseHandsCountFontSize);
                        // Centres the label horizontally and within the lower half vertically;
                        // with CellEdge 40 and text 10 by 8, the offset is (15, 20 + 6) = (15,
                        // 26).
                        dc.DrawText(formattedText, GetPointToDrawByRelativeToCell(new Point((CellEdge - formattedText.Width) / 2, CellEdge / 2 + (CellEdge / 2 - formattedText.Height) / 2), cell));
                    }
                }
                else if (cell.IsCallOnlyCell)
                {
                    dc.DrawRectangle(BrushCache.GetBrush(cell.CallColor), null, new Rect(cell.Column * CellEdge, cell.Row * CellEdge, CellEdge, CellEdge));
                    if (cell.CallHandsCountString != null)
                    {
                        formattedText = GetFormattedText(cell.CallHandsCountString, cell.CallHandsCountBrush, cell.CallHandsCountFontSize);
                        dc.DrawText(formattedText, GetPointToDrawByRelativeToCell(new Point((CellEdge - formattedText.Width) / 2, CellEdge / 2 + (CellEdge / 2 - formattedText.Height) / 2), cell));
                    }
                }
                else if (cell.IsDoubleCell)
                {
                    var splittedCell = new GeometryGroup();
                    splittedCell.Children.Add(new PathGeometry());
                    // The raise shape is drawn first, so the call shape drawn afterwards lies over
                    // it.
                    dc.DrawGeometry(BrushCache.GetBrush(cell.RaiseColor), null, PreflopDiagramGeomertiesCache.GetRaiseTriangle(cell));
                    if (cell.RaiseHandsCountString != null)
                    {
                        formattedText = GetFormattedText(cell.RaiseHandsCountString, cell.RaiseHandsCountBrush, cell.RaiseHandsCountFontSize);
                        // Centres the raise label in the lower-left quarter; with CellEdge 40 and
                        // text 10 wide, x = (20 − 10) / 2 = 5.
                        dc.DrawText(formattedText, GetPointToDrawByRelativeToCell(new Point((CellEdge / 2 - formattedText.Width) / 2, CellEdge / 2 + (CellEdge / 2 - formattedText.Height) / 2), cell));
                    }

                    if (cell.CallHandsCountString != null)
                    {
                        // A call count selects the call shape with an ellipse; without one, the
                        // plain call triangle is drawn.
                        dc.DrawGeometry(BrushCache.GetBrush(cell.CallColor), null, PreflopDiagramGeomertiesCache.GetCallTriangleWithEllipse(cell));
                        var formattedText2 = GetFormattedText(cell.CallHandsCountString, cell.CallHandsCountBrush, cell.CallHandsCountFontSize);
                        // Centres the call label in the lower-right quarter; with CellEdge 40 and
                        // text 10 wide, x = 20 + 5 = 25.
                        dc.DrawText(formattedText2, GetPointToDrawByRelativeToCell(new Point(CellEdge / 2 + (CellEdge / 2 - formattedText2.Width) / 2, CellEdge / 2 + (CellEdge / 2 - formattedText2.Height) / 2), cell));
                    }
                    else
                    {
                        dc.DrawGeometry(BrushCache.GetBrush(cell.CallColor), null, PreflopDiagramGeomertiesCache.GetCallTriangle(cell));
                    }
                }
            }
        }

        private FormattedText GetFormattedText(string label, string brushName, double d)
        {
            // Text uses the invariant culture, left-to-right flow, the fixed Arial typeface, size
            // d and a brush looked up by name.
            return new FormattedText(label, CultureInfo.InvariantCulture, FlowDirection.LeftToRight, _typeface, d, BrushCache.GetBrush(brushName));
        }
        private Point GetPointToDrawByRelativeToCell(Point point, PreflopDiagramCellRenderData cell)
        {
            // Turns a cell-local offset into element coordinates.
            return new Point(cell.Column * CellEdge + point.X, cell.Row * CellEdge + point.Y);
        }

        public object GetHitedDrawnElement(Point point)
        {
            // Takes the first cell in list order whose square contains the point, so a point on a
            // shared edge goes to the earlier cell.
            var hitCell = Cells.FirstOrDefault(x => CheckRectAreaContained(x.Column, x.Row, point, x.CellEdge));
            if (hitCell == null)
                return null;
            // With no raise filter set, the element carries every hand of the cell and a null
            // raise flag.
            if (!hitCell.IsRaiseFilter.HasValue)
                return new PreflopDiagramCellDrawnElement(hitCell.GetAllHandsIds().ToList(), null, hitCell.CellNmb);
            if (hitCell.IsCallOnlyCell)
                return new PreflopDiagramCellDrawnElement(hitCell.CallHands, false, hitCell.CellNmb);
            if (hitCell.IsRaiseOnlyCell)
                return new PreflopDiagramCellDrawnElement(hitCell.RaiseHands, true, hitCell.CellNmb);

            // Moves the point into cell-local coordinates, because the geometry below is built
            // with its origin at (0, 0).
            var localPoint = point.Shift(-hitCell.Column * hitCell.CellEdge, -hitCell.Row * hitCell.CellEdge);

            // Points inside the call shape with ellipse give the call hands; any other point in
            // the cell gives the raise hands.
            if (PreflopDiagramGeomertiesCache.CreateCallWithEllipseGeometry(hitCell.CellEdge, 0, 0).FillContains(localPoint))
                return new PreflopDiagramCellDrawnElement(hitCell.CallHands, false, hitCell.CellNmb);
            else
                return new PreflopDiagramCellDrawnElement(hitCell.RaiseHands, true, hitCell.CellNmb);
        }

        private bool CheckRectAreaContained(int column, int row, Point point, double cellEdge)
        {
            return new Rect(column * cellEdge, row * cellEdge, cellEdge, cellEdge).Contains(point);
        }
    }
}
