/*
 * Shows a popup statistics graph for the bound Data and Context. Only a Data change rebuilds the
 * content; if the control is not yet loaded, the rebuild waits for Loaded. The graph is built from
 * Data, Context and the context's PopupProfile into a visual tree that becomes the Content.
 */
using System.Windows;
using System.Windows.Controls;
using ZenreVex.Common;
using Common;

namespace ZenreVex.DataView
{
	public class StatisticsViewDataContainer : ContentControl
	{
		static StatisticsViewDataContainer() {
			// Points the default style key at this type so a theme style keyed by this class is
			// applied.
			DefaultStyleKeyProperty.OverrideMetadata (typeof(StatisticsViewDataContainer), new FrameworkPropertyMetadata (typeof(StatisticsViewDataContainer)));
		}

		public static readonly DependencyProperty DataProperty = DependencyProperty.Register ("Data", typeof(StatisticsViewData), typeof(StatisticsViewDataContainer), 
			new PropertyMetadata(null, (d, e) => ((StatisticsViewDataContainer)d).OnDataChaged(e)));
		public StatisticsViewData Data
		{
			get { return (StatisticsViewData)GetValue(DataProperty); }
			set { SetValue (DataProperty, value); }
		}

		public static readonly DependencyProperty ContextProperty = DependencyProperty.Register ("Context", typeof(StatisticsViewContext), typeof(StatisticsViewDataContainer), 
			new PropertyMetadata(null));
		public StatisticsViewContext Context
		{
			get { return (StatisticsViewContext)GetValue(ContextProperty); }
			set { SetValue (ContextProperty, value); }
		}

		/// <summary>
		/// Building needs the control in the tree, so before load the work is deferred to the
		/// Loaded event.
		/// </summary>
		public void OnDataChaged(DependencyPropertyChangedEventArgs e)
		{
			if (IsLoaded)
				LoadGraph ();
			else
				Loaded += StatisticsViewDataContainer_Loaded;

		}

		void StatisticsViewDataContainer_Loaded(object sender, RoutedEventArgs e)
		{
			// Unsubscribing first makes this deferred build run once per subscription rather than
			// on every later Loaded event.
			Loaded -= StatisticsViewDataContainer_Loaded;
			LoadGraph ();
		}

		void LoadGraph()
		{
			// Without both Data and Context the current Content is left unchanged.
			if (Data == null)
				return;
			if (Context == null)
				return;
			if (Context.PopupProfile == null) {
				Content = new TextBlock {
					Text = "No Popup Profile"
				};
				return;
			}
			var graph = new MainPopupLogical (Data, Context, Context.PopupProfile);

			Content = ManualTreeHelper.BuildVisualTree (null, graph);
		
		}

	}
}
