/*
 * Builds a draggable HUD menu view over a poker table and keeps menus that share the same HUD
 * layout moving together. When the user drags one menu, OnMoved turns the pixel delta into a delta
 * relative to the table's prescale client area. If the menu has left its parent grid, it nudges
 * the delta back into view, then publishes it through the event aggregator. Other instances
 * receive that event in OnHudMenuMoved and apply the same relative delta to their own root view,
 * so a drag on one table is mirrored on matching tables.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;

using ZenreVex.DataView;

using ZenreVex.Hud.Helpers;
using ZenreVex.Model;

namespace ZenreVex.Hud
{
	public partial class HudMenuLogical : FrameworkElementLogical
	{
		private readonly StatisticsViewContext _statisticsViewContext;

		public GameTypeOption GameType { get; set; }

		public int HudProfileId { get; set; }

		public ISwitchProfileDialogObserver ISwitchProfileDialogObserver { get; set; }

		public HudDeltaParams HudDeltaParams { get; set; }

		public IntPtr TableHwnd { get; set; }

		public bool IsReplayer { get; set; }

		public override FrameworkElement GetRootView()
		{
			// The nearly transparent background paints the whole view, so a drag can also start
			// from its empty areas.
			HudMenuView result = new HudMenuView
			{
				DataContext = new HudMenuViewModel(GameType, HudProfileId, ISwitchProfileDialogObserver, TableHwnd),
				Background = "#01000000".ToBrush()
			};
			MovingHelper.SetEnabled(result, true);
			MovingHelper.SetContainerType(result, MovingHelper.ContainerTypes.parentFixedSize);
			MovingHelper.SetMoveByLeftMouse(result, true);
			MovingHelper.SetSubsribeOnPreviewEvents(result, true);
			MovingHelper.SetAllowCaptureMouse(result, false);
			MovingHelper.SetPublishBoolEventContinuosly(result, true);
			MovingHelper.AddMovedHandler(result, new MovingHelper.MovedEventHandler(OnMoved));
			return result;
		}

		private void OnMoved(object obj, MovingHelper.MovedEventArgs args)
		{
			FrameworkElement frameworkElement = (FrameworkElement)obj;
			Rect? tablePrescaleClientArea = _statisticsViewContext.TableHudManager?.GetTablePrescaleClientArea();
			Grid grid = frameworkElement.FindParent<Grid>();
			// Nothing is published when the table area is unknown or the view has no parent Grid.
			// The grid is only checked for null and is not used otherwise.
			if (tablePrescaleClientArea.HasValue)
			{
				if (grid != null)
				{
					System.Windows.Point point = HudMovingHelper.GetDeltaRelativeSize(tablePrescaleClientArea.Value, args.Delta);
					if (HudMovingHelper.IsOutParentGrid(frameworkElement))
					{
						point = point.Shift(HudMovingHelper.ShiftToVisibleArea(frameworkElement, tablePrescaleClientArea.Value));
					}
					Workflow.EventAggregator.GetEvent<HudMenuMoved>().Publish(new HudMenuMovedEventArgs
					{
						HudMenuLogical = this,
						Delta = point
					});
				}
			}
		}

		private void OnHudMenuMoved(HudMenuMovedEventArgs obj)
		{
			if (obj.HudMenuLogical != this)
			{
				MoveWithOtherMenu(obj);
			}
		}

		private void MoveWithOtherMenu(HudMenuMovedEventArgs obj)
		{
			HudDeltaParams hudDeltaParams = obj.HudMenuLogical.HudDeltaParams;
			if (!hudDeltaParams.EqualsIgnoringIsReplayer(HudDeltaParams) || obj.HudMenuLogical == this)
			{
				return;
			}
			// With replayer syncing turned off in config, a move spreads only between menus that
			// are both replayer menus or both live ones.
			if (!Config.ConfigReplayer.I.SynscronizeHUDWithRealGame && IsReplayer != obj.HudMenuLogical.IsReplayer)
			{
				return;
			}
			Rect? rect = _statisticsViewContext.TableHudManager?.GetTablePrescaleClientArea();
			if (rect.HasValue)
			{
				HudMovingHelper.ShiftByRelativeDelta(base.RootView, rect.Value, obj.Delta);
			}
		}
	}
}
