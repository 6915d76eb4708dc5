using System.Windows;
using System.Windows.Controls;
using Common;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Puts the note marker of a stat cell into the table's grid, at the cell's top-right corner,
	/// once the cell's text is in the grid; the marker shows while the player has notes on the stat.
	/// A new controller set on the same text takes the old one's marker out.
	/// </summary>
	public class StatNoteMarkerVisibilityController
	{
		/// <summary>
		/// The old controller is detached before the new one attaches, so a text has at most one
		/// marker.
		/// </summary>
		public static readonly DependencyProperty StatNoteMarkerVisibilityControllerProperty = DependencyProperty.RegisterAttached(
			"StatNoteMarkerVisibilityController", typeof(StatNoteMarkerVisibilityController), typeof(StatNoteMarkerVisibilityController),
			new PropertyMetadata(null, (d, e) =>
			{
				(e.OldValue as StatNoteMarkerVisibilityController)?.Detach();
				(e.NewValue as StatNoteMarkerVisibilityController)?.Attach();
			}));

		public static void SetStatNoteMarkerVisibilityController(DependencyObject element, StatNoteMarkerVisibilityController value) =>
			element.SetValue(StatNoteMarkerVisibilityControllerProperty, value);

		public static StatNoteMarkerVisibilityController GetStatNoteMarkerVisibilityController(DependencyObject element) =>
			(StatNoteMarkerVisibilityController)element.GetValue(StatNoteMarkerVisibilityControllerProperty);

		private readonly FrameworkElement root;
		private readonly StatisticsViewData data;
		private readonly int filterId;
		private readonly int column, row, columnSpan, rowSpan;
		private FrameworkElement marker;
		private Grid grid;

		public StatNoteMarkerVisibilityController(FrameworkElement root, StatisticsViewData data, int filterId, int column, int row, int columnSpan, int rowSpan)
		{
			this.root = root;
			this.data = data;
			this.filterId = filterId;
			this.column = column;
			this.row = row;
			this.columnSpan = columnSpan;
			this.rowSpan = rowSpan;
		}

		private void Attach()
		{
			if (root.IsLoaded)
				AddMarker();
			else
				root.Loaded += OnLoaded;
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			root.Loaded -= OnLoaded;
			// Once the property is replaced, this controller no longer adds its marker. The
			// handler removes itself first, so it runs once.
			if (GetStatNoteMarkerVisibilityController(root) == this)
				AddMarker();
		}

		private void AddMarker()
		{
			grid = root.FindParent<Grid>();
			// Without an enclosing grid nothing is shown. A second call adds no second marker.
			if (grid == null || marker != null)
				return;
			marker = new StatNoteMarkerViewLogical
			{
				Player = data.Player,
				FilterId = filterId,
				HorizontalAlignment = HorizontalAlignment.Right,
				VerticalAlignment = VerticalAlignment.Top
			}.GetRootView();
			// With no list of filters that have notes, the marker stays collapsed.
			marker.Visibility = data.FilterIdsWithNotes != null && data.FilterIdsWithNotes.Contains(filterId) ? Visibility.Visible : Visibility.Collapsed;
			Grid.SetColumn(marker, column);
			Grid.SetRow(marker, row);
			// Grid spans must be at least 1, so a span of 0 becomes 1.
			Grid.SetColumnSpan(marker, System.Math.Max(1, columnSpan));
			Grid.SetRowSpan(marker, System.Math.Max(1, rowSpan));
			grid.Children.Add(marker);
		}

		private void Detach()
		{
			// The handler is removed in case the text detaches before it has loaded.
			root.Loaded -= OnLoaded;
			if (marker != null)
				grid?.Children.Remove(marker);
			marker = null;
		}
	}
}
