using System.Collections.Concurrent;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.PopupHudEditor;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Brushes of the preflop diagram per size: the background of empty cells and the foreground
    /// drawn over the cells (grid lines and each cell's hand, e.g. "AKs", in its upper half), kept
    /// as a cached bitmap so that it is laid out once per size.
    /// </summary>
    public static class PreflopDiagramBrushProvider
    {
        public const string BackgroundColor = "#FFEFEFEF";
        private const string GridLineColor = "#33000000";
        private const string LabelColor = "#B2000000";
        /// <summary>Room left at the top and left for the card markers, matching the -10 margin of the foreground in the diagram.</summary>
        public const double CardMarkersGutter = 10;

        private static readonly ConcurrentDictionary<int, BitmapCacheBrush> ForegroundBrushes = new ConcurrentDictionary<int, BitmapCacheBrush>();

        public static Brush GetBackgroundBrush(int sizeId) => BrushCache.Default.GetBrush(BackgroundColor);

        public static BitmapCacheBrush GetForegroundBrush(int sizeId) => ForegroundBrushes.GetOrAdd(sizeId, id => CreateForegroundBrush(PreflopDiagramAllowedSizes.GetPreflopDiagramSize(id)));

        private static BitmapCacheBrush CreateForegroundBrush(PreflopDiagramSize size)
        {
            double gutter = size.ShowCardMarkers ? CardMarkersGutter : 0;
            double cellEdge = size.Edge / 13;
            var canvas = new Canvas { Width = size.Edge + gutter, Height = size.Edge + gutter, Background = Brushes.Transparent };
            Brush lineBrush = BrushCache.Default.GetBrush(GridLineColor);
            Brush labelBrush = BrushCache.Default.GetBrush(LabelColor);
            double fontSize = System.Math.Floor(cellEdge / 3);
            for (int i = 1; i < 13; i++)
            {
                canvas.Children.Add(Line(gutter + i * cellEdge, gutter, 1, size.Edge, lineBrush));
                canvas.Children.Add(Line(gutter, gutter + i * cellEdge, size.Edge, 1, lineBrush));
            }
            if (fontSize >= PreflopDiagramCellRenderData.MinCountFontSize)
            {
                for (int cell = 0; cell < 169; cell++)
                {
                    var label = new TextBlock
                    {
                        Text = cell.ToPreflopCellAbbr(),
                        FontFamily = FontProvider.Arial,
                        FontSize = fontSize,
                        Foreground = labelBrush,
                        Width = cellEdge,
                        TextAlignment = TextAlignment.Center
                    };
                    Canvas.SetLeft(label, gutter + PreflopDiagramHelper.GetColumn(cell) * cellEdge);
                    Canvas.SetTop(label, gutter + PreflopDiagramHelper.GetRow(cell) * cellEdge + (cellEdge / 2 - fontSize * 1.2) / 2);
                    canvas.Children.Add(label);
                }
            }
            canvas.Measure(new Size(canvas.Width, canvas.Height));
            canvas.Arrange(new Rect(0, 0, canvas.Width, canvas.Height));
            return new BitmapCacheBrush(canvas);
        }

        private static FrameworkElement Line(double x, double y, double width, double height, Brush brush)
        {
            var line = new System.Windows.Controls.Border { Width = width, Height = height, Background = brush };
            Canvas.SetLeft(line, x);
            Canvas.SetTop(line, y);
            return line;
        }
    }
}
