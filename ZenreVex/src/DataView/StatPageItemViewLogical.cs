/*
 * Shows one stat page item inside a border in the HUD or a statistics view, and keeps the copies
 * of that item on matching HUDs moving together. The constructor builds the item's content as a
 * child and, in HUD mode, subscribes to a shared move event. When a border is dragged, it is
 * clamped inside its parent grid, the move is turned into a fraction of the table's prescaled
 * client area, and that fraction is published. Other instances with the same delta parameters
 * apply it to their own table size. A left click opens the statistics popup, and a double click
 * toggles table stats mode.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Common;
using Gurock.SmartInspect;
using MaterialGglDesign;
using Microsoft.ApplicationInsights;
using Common.Annotations;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Entities;
using ZenreVex.Hud;
using ZenreVex.Hud.Helpers;
using ZenreVex.Model;
using ZenreVex.Poker;
using Border = System.Windows.Controls.Border;

namespace ZenreVex.DataView
{
	public class StatPageItemViewLogical : BorderLogical, IDoubleClickObserver
	{
		[NotNull]
		public readonly StatisticsViewContext Context;
		public StatPageItem StatPageItem { get; set; }
		public StatisticsViewData Data { get; set; }
		public HudDeltaParams HudDeltaParams { get; set; }

		public int SeatNmbInHud { get; set; }

		public NicknameRoom? Player { get; set; }

		public PlayerAliasKey PlayerAliasKey { get; set; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatPageItemViewLogical(StatPageItem statPageItem, StatisticsViewData data, StatisticsViewContext context, HudDeltaParams hudDeltaParams)
		{
			StatPageItem = statPageItem;
			Data = data;
			Context = context;
			HudDeltaParams = hudDeltaParams;
			// The context's player wins. Otherwise the data's player is used only when the data
			// has a player in hand, and it stays null if neither applies, which makes
			// OnDoubleClick throw.
			Player = context.Player ?? (data.PlayerInHand != null ? data.Player : (NicknameRoom?)null);
			PlayerAliasKey = data.PlayerAliasKey;
			BorderOptions = statPageItem.Border;
			var content = ManualTreeHelper.CreateContentLogical(statPageItem, data, context);
			if (content != null)
				AddLogicalChild(content);
			// Every instance's moves arrive at this handler, including its own.
			// ProcessStatPageItemMoved filters out the ones that don't apply.
			if (context.IsHud)
				Workflow.EventAggregator.GetEvent<StatPageItemMovedInHud>().Subscribe(OnStatPageItemMoved);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override FrameworkElement GetRootView()
		{
			var border = (Border)UpdateView(new BorderlessEmptyBorder());
			if (Context.IsHud)
			{
				if (!Context.IsInnerPopup)
					HudMovingHelper.BindToMovingEvents(border, OnStatPageItemMoved);
				border.MouseLeftButtonDown += ProcessOnMouseLeftButtonDown;

				border.Background = "#01000000".ToBrush();
				// The light blue outline marks table stats mode, but not on anonymous tables or on
				// a HUD shown on the hero.
				if (Context.IsTableStatsMode && !Context.IsAnonimousTable && !Context.IsHudOnHero)
				{
					border.BorderThickness = new Thickness(1);
					border.BorderBrush = Brushes.LightBlue;
					border.CornerRadius = new CornerRadius(2);
				}
			}
			// This condition and the next are the same, so a right click counts as a double click
			// exactly when this instance is registered as the observer.
			if (Context.IsHud && !Context.IsAnonimousTable && !Context.IsStatisticsProhibited && !Context.IsReplayer)
				DoubleClickHelper.SetByRightClick(border, true);
			if (Context.IsHud && !Context.IsAnonimousTable && !Context.IsStatisticsProhibited && !Context.IsReplayer)
				DoubleClickHelper.SetDoubleClickObserver(border, this);
			return border;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ProcessStatPageItemMoved(StatPageItemMovedInHudEventArgs x, FrameworkElement rootView)
		{
			// The instance that sent the event has already moved through the drag itself. Only
			// instances whose delta parameters match, ignoring the replayer flag, follow it.
			if (ReferenceEquals(x.StatPageItemViewLogical, this))
				return;
			if (!x.StatPageItemViewLogical.HudDeltaParams.EqualsIgnoringIsReplayer(HudDeltaParams))
				return;
			// Unless HUD synchronization is configured, replayer and live HUDs do not follow each
			// other's moves.
			if (!ConfigReplayer.I.SynscronizeHUDWithRealGame && Context.IsReplayer != x.StatPageItemViewLogical.Context.IsReplayer)
				return;
			var tableClientArea = Context.TableHudManager != null
				? Context.TableHudManager.GetTableClientArea()
				: null;
			if (tableClientArea != null)
			{
				var tableArea = HudScaleHelper.GetHudTableArea(tableClientArea.Value);
				var size = tableArea.PrescaledClientAreaSize;
				// The delta is relative, so a Delta.X of 0.05 on a prescaled width of 800 shifts
				// the margin by 40.
				rootView.ShiftMargin((size.Width) * x.Delta.X, (size.Height) * x.Delta.Y);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnStatPageItemMoved(object sender, MovingHelper.MovedEventArgs e)
		{
			try
			{
				var border = (Border)sender;
				var rootView = (FrameworkElement)border.Child;

				var area = Context.TableHudManager?.GetTableClientArea();
				var anchor = border.FindParent<Grid>();

				Point delta;
				// Without a table area or a parent grid, nothing is clamped or published.
				if (area != null && anchor != null)
				{
					var tableArea = HudScaleHelper.GetHudTableArea(area.Value);
					var size = tableArea.PrescaledClientAreaSize;
					delta = HudMovingHelper.GetDeltaRelativeSize(tableArea.PrescaledClientArea, e.Delta);
					// The size is measured on the content inside a ClippingBorder, not on the
					// wrapper.
					rootView = (FrameworkElement)(rootView as ClippingBorder)?.Child ?? rootView;
					// When the border leaves the grid, its margin is clamped to between 0 and the
					// grid size minus the content size minus 2. The clamp correction is added to
					// the delta so followers make the same net move. For example, a Left of -10
					// becomes 0 and adds 10/width.
					if (border.Margin.Left < 0 || border.Margin.Top < 0
						|| border.Margin.Left + rootView.ActualWidth > anchor.ActualWidth - 1
						|| border.Margin.Top + rootView.ActualHeight > anchor.ActualHeight - 1)
					{
						var margin = border.Margin;
						border.Margin = new Thickness(
							Math.Min(anchor.ActualWidth - rootView.ActualWidth - 2, Math.Max(0, border.Margin.Left)),
							Math.Min(anchor.ActualHeight - rootView.ActualHeight - 2, Math.Max(0, border.Margin.Top)),
							0,
							0);
						delta = delta.Shift(
							(border.Margin.Left - margin.Left) / size.Width,
							(border.Margin.Top - margin.Top) / size.Height
						);
					}
					Workflow.EventAggregator.GetEvent<StatPageItemMovedInHud>().Publish(new StatPageItemMovedInHudEventArgs
					{
						StatPageItemViewLogical = this,
						Delta = delta,
					});
				}
			}
			catch (Exception ex)
			{
				// A failure is logged here so it does not escape the drag handler.
				Common.LogSessions.Hud.LogExceptionUnique("in OnStatPageItemMoved", ex);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnDoubleClick()
		{
			// Double clicks are ignored while the hand is zoomed.
			if (Context.TableHudManager.CurrentHudData.Hand.IsZoom)
				return;
			if (Context.IsStatisticsProhibited)
				return;
			if (Player == null)
				throw new InvalidOperationException("Can't process double click when Player is null");
			// The mode is toggled first, so the manager receives the new state.
			Context.TableStatsMode(!Context.IsTableStatsMode);
			Context.TableHudManager.HandleTableStatsModeSwitch(Player.Value.Nickname, Context.IsTableStatsMode);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			return string.Format("{0}: {1}", Player?.Nickname, StatPageItem.Content?.GetType().Name);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnStatPageItemMoved(StatPageItemMovedInHudEventArgs x)
		{
			// Events that arrive before the view is built are ignored.
			if (RootView != null)
			{
				ProcessStatPageItemMoved(x, RootView);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ProcessOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (ConfigHudGeneral.I.DisablePopups || Context.IsStatisticsProhibited)
				return;
			// The popup gets a new context that copies only the restriction and mode flags. It
			// carries the table's Psd only in table stats mode.
			StatisticsPopupService.ShowMainPopup(PlayerAliasKey, Data.GameTypeOption, new StatisticsViewContext
			{
				IsRestrictionsApplied = Context.IsRestrictionsApplied,
				IsPreflopChartsRestricted = Context.IsPreflopChartsRestricted,
				IsTableStatsMode = Context.IsTableStatsMode,
				IsAnonimousTable = Context.IsAnonimousTable,
				IsLive = Context.IsLive,
				TablePsd = Context.IsTableStatsMode ? Data.Psd : null,
				HeroId = Context.HeroId,
			});
		}
	}
}
