/*
 * Builds popup windows for stats table cells. GetFilterStatPopupWindow shows one filter's stat
 * breakdown in a preflop or postflop view. GetAssignedPopupWindow resolves an id to a popup
 * profile or a single stat page and hosts it, and AssignPopupOnClick opens that window on a left
 * click. The pin, move and close behavior of each window comes from chained extension calls.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
	public static class StatsTableCellPopupHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Window GetFilterStatPopupWindow(StatCellContent statCellContent, StatisticsViewData data,
			StatisticsViewContext context)
		{
			// The context is cloned before the flags are set so the caller's context stays
			// unchanged. The copy marks this as a stats popup rather than a main or assigned one.
			context = context.Clone();

			context.IsMainPopup = false;
			context.IsAssignedPopup = false;
			context.IsStatsPopup = true;

			if (data.StatData == null)
			{
				return null;
			}

			var filter = statCellContent.EntityId.GetFilter();

			if (filter == null)
			{
				return null;
			}

			if (filter.IsPreflopFilter())
			{
				// The negative margin on the scroll viewer offsets the 8 unit margin around the
				// stat view.
				return WindowsPositionHelper.ReduceHeightToFitWorkingArea(new PopupWithDescriptionWindow(
						new PreflopStatPopupView(statCellContent.EntityId, data, context)
							.WithMargin(8d)
							.PackedIntoDarkScrollViewer()
							.WithMargin(-8d, -8d),
							filter.GetDescriptionView()))
					.ToMoveWindowByLeftMouse()
					.ToPinOnMoved()
					.ToPinOnRightClick()
					.ToOpenMainPopupOnClickWithoutMove(data.PlayerAliasKey, data.GameTypeOption, context, data.CurrentHand)
					.ToCloseOnLeftClick();
			}
			else
			{
				return WindowsPositionHelper.ReduceHeightToFitWorkingArea(new PopupWithDescriptionWindow(
						new PostflopStatPopupView(statCellContent.EntityId, data, context)
							.WithMargin(8d)
							.PackedIntoDarkScrollViewer()
							.WithMargin(-8d, -8d),
						filter?.GetDescriptionView()))
					.ToMoveWindowByLeftMouse()
					.ToPinOnMoved()
					.ToPinOnRightClick()
					.ToOpenMainPopupOnClickWithoutMove(data.PlayerAliasKey, data.GameTypeOption, context, data.CurrentHand)
					.ToCloseOnLeftClick();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Window GetAssignedPopupWindow(int popupOnHoverId, StatisticsViewData data,
			StatisticsViewContext context)
		{
			var popupProfile = popupOnHoverId.GetEntity<PopupProfile>();

			PopupViewLogical popupLogical = null;

			if (popupProfile?.Popup != null)
			{
				popupLogical = new PopupViewLogical(popupProfile.Popup, data, context);

			}
			else
			{
				// When the id is not a profile, it is searched among the stat pages of every
				// stored profile. The first page with that id is wrapped into a one-page Popup.
				var statPage = Workflow.Get<Repository<PopupProfile>>().ListObjects.SelectMany(x=>x.Popup?.StatPages ?? Enumerable.Empty<StatPage>()).FirstOrDefault(x => x.Id == popupOnHoverId);

				if (statPage != null)
				{
					popupLogical = new PopupViewLogical(new Popup(new[] { statPage }), data, context);
				}
				else
				{
					return null;
				}
			}

			var window = new PopupWindow().ToMoveWindowByLeftMouse().ToPinOnMouseClick();

			// The root view is built, linked to its logical object and set as window content
			// before InitializePopup runs on it.
			var popupWithPinLogical = new BorderLogical(popupLogical);

			var view = popupWithPinLogical.GetRootView();

			ManualTreeHelper.SetLogicalView(view, popupWithPinLogical);

			popupWithPinLogical.RootView = view;

			window.Content = view;

			ManualPopupHelper.InitializePopup(view, popupWithPinLogical, popupLogical);

			// Turns on note saving in this window for the data's player alias.
			SaveNotesInWindowHelper.SetEnabled(window, true);

			SaveNotesInWindowHelper.SetInstance(window, new SaveNotesInWindowHelper(window));

			SaveNotesInWindowHelper.SetPlayer(window, data.PlayerAliasKey);

			return window.ToOpenMainPopupOnClickWithoutMove(data.PlayerAliasKey, data.GameTypeOption, context, data.CurrentHand)
				.ToCloseOnRightClick()
				.ToCloseOnLeftClick();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AssignPopupOnClick(FrameworkElement el, int assignedPopupId, StatisticsViewData data,
			StatisticsViewContext context)
		{
			el.MouseLeftButtonDown += (s, e) =>
			{
				// The config is read on each click, so changing it takes effect without
				// reattaching the handler.
				if (context.IsHud && ConfigHudGeneral.I.DisablePopups)
				{
					return;
				}

				var win = GetAssignedPopupWindow(assignedPopupId, data, context);

				if (win != null)
				{
					win
						.ToPinOnMouseClick(false)
						.ToPinOnMoved(false)
						.ToMoveByRightMouse()
						.ToMoveWindowByLeftMouse()
						.ToCloseOnRightClick()
						.ToCloseOnLeftClick();

					win.Show();

					// The click is marked handled only when a window opened, so a failed lookup
					// lets the click pass on to other handlers.
					e.Handled = true;
				}
			};
		}
	}
}
