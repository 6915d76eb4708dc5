/*
 * Draws rank labels around a 13-by-13 preflop grid, with one row of labels above the adorned
 * element and one column to its left, both running A down to 2. PreflopDiagramHelper.SetAdorners
 * attaches it, and all text is drawn with foregroundBrush.
 */
using System.Diagnostics; using System;using System.Linq;using System.Text;using System.IO;using System.Runtime.CompilerServices;
using System.Runtime.CompilerServices;
using System.Windows; using System.Windows.Input; using System.Windows.Media; using System.Windows.Documents;
using System.Collections.Generic; using System.Globalization; using System.Windows.Media.Imaging;
using ZenreVex.Common;

// ReSharper disable once CheckNamespace
namespace ZenreVex.DataView
{
    public partial class PreflopDiagramCardsMarkers : Adorner
    {
        private Brush foregroundBrush;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnRender(DrawingContext drawingContext)
        {
            var adornedElementRect = new Rect(AdornedElement.RenderSize);
            var adornedCellWidth = adornedElementRect.Width / 13;

            var cardsLabels = "AKQJT98765432";

            for (var i = 0; i < 13; i++)
            {
                var text = GetFormattedText(cardsLabels.Substring(i, 1));

                // The row label sits three quarters of a cell left of the element (0.25w - w) at
                // the top of row i, so with a 260-wide element w is 20 and x is -15.
                var point = new Point(adornedCellWidth * 0.25 - adornedCellWidth,
                    adornedElementRect.Height / 13 * i);

                // The column label sits a quarter cell into column i and the text height plus one
                // pixel above the top edge, outside the grid.
                var point1 = new Point(adornedCellWidth * i + adornedCellWidth * 0.25,
                    -text.Height - 1);
                drawingContext.DrawText(text, point1);

                drawingContext.DrawText(text, point);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private FormattedText GetFormattedText(string text)
        {
            // A fixed en-us culture, Arial at size 10, keeps the labels the same under any user
            // locale.
            return new FormattedText(text, 
            CultureInfo.GetCultureInfo("en-us"), 
                FlowDirection.LeftToRight, 
                FontProvider.ArialTypeface, 
                10.0, 
                foregroundBrush);
        }
    }
}
