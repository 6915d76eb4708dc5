/*
 * Draws thin black lines across the preflop grid after the fifth and tenth rows and columns,
 * splitting it into blocks of 5, 5 and 3 cells. SetAdorners adds it when ShowGridLines is set.
 */
using System.Diagnostics; using System;using System.Linq;using System.Text;using System.IO;using System.Runtime.CompilerServices;
using System.Runtime.CompilerServices;
using System.Windows; using System.Windows.Documents; using System.Windows.Input; using System.Windows.Media;

namespace ZenreVex.DataView
{
    public partial class PreflopDiagramT5Lines : Adorner
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnRender(DrawingContext drawingContext)
        {
            var adornedElementRect = new Rect(AdornedElement.RenderSize);
            var cellWidth = adornedElementRect.Width / 13;
            var cellHeight = adornedElementRect.Height / 13;

            var pen = new Pen(Brushes.Black, 0.5);

            // With the A-to-2 order of the rank markers, these lines fall below T and below 5, so
            // a 260-high element gets them at y = 100 and y = 200.
            drawingContext.DrawLine(pen, new Point(0, cellHeight * 5),
                new Point(adornedElementRect.Width, cellHeight * 5));

            drawingContext.DrawLine(pen, new Point(0, cellHeight * 10),
                new Point(adornedElementRect.Width, cellHeight * 10));

            drawingContext.DrawLine(pen, new Point(cellWidth * 5, 0),
                new Point(cellWidth * 5, adornedElementRect.Height));

            drawingContext.DrawLine(pen, new Point(cellWidth * 10, 0),
                new Point(cellWidth * 10, adornedElementRect.Height));
        }
    }
}
