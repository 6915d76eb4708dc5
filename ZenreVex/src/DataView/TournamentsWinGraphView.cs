using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Draws a TournamentsWinGraphViewModel (the DataContext): its summary line and the net won graph.
    /// </summary>
    public class TournamentsWinGraphView : UserControl
    {
        private readonly TextBlock summaryText = new TextBlock { Foreground = Brushes.White, Margin = new Thickness(0, 0, 0, 10) };
        private readonly Canvas canvas = new Canvas { ClipToBounds = true };

        public TournamentsWinGraphView()
        {
            var panel = new DockPanel();
            DockPanel.SetDock(summaryText, Dock.Top);
            panel.Children.Add(summaryText);
            panel.Children.Add(canvas);
            Content = panel;
            DataContextChanged += (s, e) => Redraw();
            canvas.SizeChanged += (s, e) => Redraw();
        }

        private void Redraw()
        {
            var model = DataContext as TournamentsWinGraphViewModel;
            canvas.Children.Clear();
            if (model == null)
                return;
            // The handler is removed before being added, so repeated redraws leave one
            // subscription per model.
            model.PropertyChanged -= OnModelChanged;
            model.PropertyChanged += OnModelChanged;
            var summary = model.Summary;
            summaryText.Text = $"{summary.TournamentsCount} tournaments, net won {summary.NetWon:0.##} {summary.Currency}, ROI {summary.RoiInPercents}%, " +
                new WinSummaryToActiveTimeConverter().Convert(model.TimeSummary, typeof(string), null, null);
            // With no points, or before the canvas is measured, only the summary is drawn.
            if (model.Points.Count == 0 || canvas.ActualWidth == 0)
                return;
            // Zero is always inside the range. Example: Y from 5 to 20 gives 0 to 20, so the zero
            // level stays on the canvas.
            double minY = System.Math.Min(0, model.Points.Min(p => p.Y)), maxY = System.Math.Max(0, model.Points.Max(p => p.Y));
            // maxY equals minY only when every Y is 0, and then a scale of 1 avoids dividing by
            // zero. Each point gets an equal share of the width.
            double scaleX = canvas.ActualWidth / model.Points.Count, scaleY = maxY > minY ? canvas.ActualHeight / (maxY - minY) : 1;
            var line = new Polyline { Stroke = Brushes.LimeGreen, StrokeThickness = 2 };
            // The line starts at the zero level on the left edge. Example: range -10 to 20 at
            // height 300 gives a scale of 10 and zero at 200.
            line.Points.Add(new Point(0, maxY * scaleY));
            foreach (var point in model.Points)
                line.Points.Add(new Point(point.X * scaleX, (maxY - point.Y) * scaleY));
            canvas.Children.Add(line);
        }

        private void OnModelChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Redraw changes the canvas, so it is queued on the view's dispatcher, whatever thread
            // raised the change.
            Dispatcher.BeginInvoke((System.Action)Redraw);
        }
    }
}
