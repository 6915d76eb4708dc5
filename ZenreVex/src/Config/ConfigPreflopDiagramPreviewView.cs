/*
 * Draws a fixed-size sample preflop diagram, a 13 by 13 grid of cells, that shows how the current
 * call and raise colour settings would look. Two fixed sample ranges are built once per instance.
 * Each Update rebuilds every cell from those ranges and from the model read from the view model,
 * then draws the cells under a foreground overlay. Once a ConfigPreflopDiagramViewModel is the
 * DataContext, Update runs whenever one of its properties changes, either colour range list
 * changes, or a colour range's own properties, range or picked colour change.
 */
namespace ZenreVex.Config
{
	using global::Common;
	using ZenreVex.DataView;
	using ZenreVex.Common;
	using ZenreVex.Poker;
	using ZenreVex.Model;
	using System;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.ComponentModel;
	using System.Linq;
	using System.Windows;
	using System.Windows.Shapes;

	public class ConfigPreflopDiagramPreviewView : SimpleGrid
	{
		/// <summary>
		/// The largest allowed size; its edge is the control's width and height and, divided by 13,
		/// each cell's edge.
		/// </summary>
		private PreflopDiagramSize size = PopupHudEditor.PreflopDiagramAllowedSizes.Sizes.Last();

		/// <summary>
		/// Static, so every preview instance shares one brush cache.
		/// </summary>
		public static BrushCache PreflopDiagramBrushCache = new BrushCache();

		private List<PreflopDiagramCellRenderData> Cells = new List<PreflopDiagramCellRenderData>();

		private ConfigPreflopDiagramViewModel ViewModelPrivate => DataContext.Cast<ConfigPreflopDiagramViewModel>();

		/// <summary>
		/// Defaults to true; Update reads it and passes it to every cell it builds.
		/// </summary>
		public static readonly DependencyProperty IsDoubleDiagramProperty = DependencyProperty.Register("IsDoubleDiagram", typeof(bool), typeof(ConfigPreflopDiagramPreviewView), new PropertyMetadata(true));

		public bool IsDoubleDiagram
		{
			get => (bool)GetValue(IsDoubleDiagramProperty);
			set => SetValue(IsDoubleDiagramProperty, value);
		}

		public static readonly DependencyProperty IsRaiseDiagramProperty = DependencyProperty.Register("IsRaiseDiagram", typeof(bool), typeof(ConfigPreflopDiagramPreviewView), new PropertyMetadata(true));

		public bool IsRaiseDiagram
		{
			get => (bool)GetValue(IsRaiseDiagramProperty);
			set => SetValue(IsRaiseDiagramProperty, value);
		}

		/// <summary>
		/// The share falls from 1 at cell (0,0) to 0 once i + j reaches 12, so the top-left cell
		/// holds its whole weight and cells on or past that diagonal hold no raises.
		/// </summary>
		private int[][] handsPerceivedInRaise = SampleHands((i, j) => Math.Max(0, 12 - i - j) / 12.0);

		/// <summary>
		/// The share peaks at 0.5 on the diagonal i + j = 12 and drops by 1/12 per step away from
		/// it, so cells with i + j of 6 or less, or 18 or more, hold no calls.
		/// </summary>
		private int[][] handsPerceivedInCall = SampleHands((i, j) => Math.Max(0, 6 - Math.Abs(i + j - 12)) / 12.0);

		/// <summary>
		/// The sample range the preview shows: raises fade out from the strongest hands, calls form
		/// a band through the middle, so the cells span the colour ranges.
		/// </summary>
		private static int[][] SampleHands(Func<int, int, double> share) =>
			Enumerable.Range(0, 13).Select(i => Enumerable.Range(0, 13).Select(j => (int)Math.Round(PreflopDiagramHelper.GetCellWeight(i * 13 + j) * share(i, j))).ToArray()).ToArray();

		/// <summary>
		/// Raises the <see cref="E:System.Windows.FrameworkElement.Initialized" /> event.
		/// </summary>
		/// <param name="e">The <see cref="RoutedEventArgs"/> that contains the event data.</param>
		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);

			// The handler reads the DataContext as a ConfigPreflopDiagramViewModel each time it is
			// accessed.
			DataContextChanged += OnDataContextChanged;

			Width = size.Edge;

			Height = size.Edge;

			Background = PreflopDiagramBrushProvider.GetBackgroundBrush(size.Id);
		}

		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			Update();

			ViewModelPrivate.PropertyChanged += OnViewModelPropertyChanged;

			// Union drops duplicates, so a colour range view model found in both lists is
			// subscribed only once.
			ViewModelPrivate.CallColorRanges.Items.Union(ViewModelPrivate.RaiseColorRanges.Items).ForEach(OnColorRangeViewModelAdded);

			ViewModelPrivate.CallColorRanges.Items.CollectionChanged += OnColorRangesChanged;

			ViewModelPrivate.RaiseColorRanges.Items.CollectionChanged += OnColorRangesChanged;
		}

		private void OnColorRangeViewModelAdded(ColorRangeViewModel colorRangeVm)
		{
			colorRangeVm.PropertyChanged += OnColorRangeViewModelChanged;

			colorRangeVm.Range.PropertyChanged += OnColorRangeViewModelChanged;

			colorRangeVm.ColorPicker.SelectedColorChanged += (a) => Update();
		}

		private void OnColorRangeViewModelChanged(object sender, PropertyChangedEventArgs e)
		{
			Update();
		}

		private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			Update();
		}

		private void Update()
		{
			// Fetched once per redraw and handed to every cell.
			ConfigPreflopDiagram model = ViewModelPrivate.GetModel();

			// Both are cleared so that each update replaces the drawing instead of adding to it.
			Children.Clear();

			Cells.Clear();

			// In the first pass, each cell with sampled hands adds the fraction of its weight
			// those hands fill; the sums are then averaged over those cells.
			var cellsInCall = 0;
			var cellsInRaise = 0;
			var percentageInCall = 0.0;
			var percentageInRaise = 0.0;

			for (int i = 0; i < 13; i++)
			{
				for (int j = 0; j < 13; j++)
				{
					int raiseHands = handsPerceivedInRaise[i][j];
					int callHands = handsPerceivedInCall[i][j];

					if (raiseHands > 0)
					{
						// Index i * 13 + j matches the cell index used below; a hand count of 3
						// in a cell of weight 6 adds 0.5.
						percentageInRaise += (double)raiseHands / PreflopDiagramHelper.GetCellWeight(i * 13 + j);
						cellsInRaise++;
					}

					if (callHands > 0)
					{
						percentageInCall += (double)callHands / PreflopDiagramHelper.GetCellWeight(i * 13 + j);
						cellsInCall++;
					}
				}
			}

			// f2 is the mean filled fraction for calls and f3 the mean for raises; every cell
			// receives both, in that order.
			var f2 = percentageInCall / cellsInCall;
			var f3 = percentageInRaise / cellsInRaise;
			for (byte i = 0; i < 13; i++)
			{
				for (byte j = 0; j < 13; j++)
				{
					int raiseHandsInCell = handsPerceivedInRaise[i][j];

					int callHandsInCell = handsPerceivedInCall[i][j];

					List<int> list = new List<int>();

					// The hand lists are only indices 0 to n - 1, so cells differ only in how many
					// entries they hold.
					for (int k = 0; k < raiseHandsInCell; k++)
					{
						list.Add(k);
					}

					List<int> list2 = new List<int>();

					for (int l = 0; l < callHandsInCell; l++)
					{
						list2.Add(l);
					}

					// Cells with no sampled hands of either kind are left out of the render list.
					if (raiseHandsInCell > 0 || callHandsInCell > 0)
					{
						// The index i * 13 + j runs from 0 to 168, so it fits in a byte.
						Cells.Add(new PreflopDiagramCellRenderData((byte)(i * 13 + j), list, list2, f2, f3, IsRaiseDiagram, default(NicknameRoom), IsDoubleDiagram, size, model));
					}
				}
			}
			Children.Add(new PreflopDiagramDataRendered(Cells, size.Edge / 13.0, PreflopDiagramBrushCache, size));
			// Added last, so it sits above the cells; hit testing is off so the overlay does not
			// take mouse input.
			Children.Add(new Rectangle
			{
				Fill = PreflopDiagramBrushProvider.GetForegroundBrush(size.Id),
				IsHitTestVisible = false
			});
		}

		private void OnColorRangesChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Redraws first, then subscribes newly added items so that their later edits also
			// trigger a redraw.
			Update();

			if (e.NewItems != null)
			{
				foreach (var item in e.NewItems)
				{
					OnColorRangeViewModelAdded(item.Cast<ColorRangeViewModel>());
				}
			}
		}

	}
}
