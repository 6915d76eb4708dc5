using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public class PreflopDiagramViewEditor : Grid
    {
        /// <summary>
        /// Defaults to size id 6; every change rebuilds the whole grid through the callback, and
        /// loading builds it for the size it has (also the default, which calls no callback).
        /// </summary>
        public static readonly DependencyProperty SizeIdProperty =
            DependencyProperty.Register("SizeId", typeof(int), typeof(PreflopDiagramViewEditor), new PropertyMetadata(6, SizeIdChangedCallback));

        public int SizeId
        {
            get => (int)GetValue(SizeIdProperty);
            set => SetValue(SizeIdProperty, value);
        }

        /// <summary>
        /// Rebuilds children from scratch, so anything added earlier is dropped on each size
        /// change.
        /// </summary>
        public void ReloadData()
        {
            Children.Clear();

            PreflopDiagramSize preflopDiagramSize = PreflopDiagramAllowedSizes.GetPreflopDiagramSize(SizeId);

            Background = PreflopDiagramBrushProvider.GetBackgroundBrush(SizeId);
            Width = preflopDiagramSize.Edge;
            Height = preflopDiagramSize.Edge;

            BitmapCacheBrush brush = PreflopDiagramBrushProvider.GetForegroundBrush(SizeId);
            if (brush != null)
            {
                // The foreground image is placed at row and column 0, spanning 14 by 14 cells, so
                // it covers the whole grid.
                this.Add(new Rectangle() { Fill = brush }, 0, 0, 0, 14, 14);
            }

            // Adorners are added after the foreground rectangle, so they are layered above it.
            PreflopDiagramHelper.SetAdorners(this, preflopDiagramSize);
        }

        private static void SizeIdChangedCallback(DependencyObject element, DependencyPropertyChangedEventArgs args)
        {
            (element as PreflopDiagramViewEditor).ReloadData();
        }

        /// <inheritdoc />
        protected override void OnInitialized(System.EventArgs e)
        {
            base.OnInitialized(e);
            // Set after base initialization so that filters can be dropped onto the diagram.
            DragDropController.SetIsDropTarget(this, true);
            // Once loaded, the adorner layer that ReloadData's adorners need is there.
            Loaded += (sender, args) => ReloadData();
        }
    }
}
