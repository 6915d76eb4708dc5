/*
 * Builds a preflop hand diagram for one player's statistics under one filter, either as drawn
 * cells or, when access is restricted, as a text list of range groups.
 * FillCalledHandsAndRaiseHands asks the stat data for a proxy of call and raise hands per cell and
 * turns it into render data in Cells; when restrictions apply, it also sorts those hands into
 * range groups in PreflopRangeGroupDatas. GetRootView then builds the cell diagram with a copy
 * menu, or delegates to GetRestrictedView. Hovering a cell or a group name opens a hand list popup
 * registered with PopupTreeHelper, so the mouse-leave handlers can later decide which popups to
 * close. Cells and lastPlayerActionIsRaise are shared by the fill, hover and export code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Common;
using Common.Helpers;
using ZenreVex.Common;
using ZenreVex.Common.Controls.AttachedEvents;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.DataView.HandList;
using ZenreVex.DataView.Services;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.Poker.Entities;
using MaterialGglDesign;
using Gurock.SmartInspect;
using Grid = System.Windows.Controls.Grid;

namespace ZenreVex.DataView
{
	public partial class PreflopDiagramViewLogical : GridLogical
	{
		private readonly PreflopDiagramOptions _options;
		private readonly StatisticsViewData _data;
		private readonly StatisticsViewContext _ctx;
		private readonly bool _isSolver;
		private readonly int _solverIdx;
		/// <summary>
		/// Null means the filter's last player action is neither known as raise nor call. It is set
		/// once from the filter and then chooses the fill branch, which hands the restricted popups
		/// list, and the export colour.
		/// </summary>
		private bool? lastPlayerActionIsRaise;
		private readonly PreflopRangeHoldem _rangeToIntersect;
		private PreflopDiagramSize _size;

		/// <summary>
		/// Must already hold a list when UpdateCellsCollection or FillCalledHandsAndRaiseHands
		/// runs, since both use it without a null check.
		/// </summary>
		private List<PreflopDiagramCellRenderData> Cells;

		/// <summary>
		/// One static cache shared by every diagram instance and passed to each
		/// PreflopDiagramDataRendered.
		/// </summary>
		public static BrushCache PreflopDiagramBrushCache = new BrushCache();
		/// <summary>
		/// Filled only when restrictions apply; one entry per range group, created on first use by
		/// GetPreflopRangeGroupData, and read by GetRestrictedView.
		/// </summary>
		public Dictionary<PreflopRangeGroup, PreflopRangeGroupData> PreflopRangeGroupDatas = new Dictionary<PreflopRangeGroup, PreflopRangeGroupData>();

		/// <summary>
		/// Uses in preflop diagram version with restricted access to data
		/// </summary>
		private static readonly Brush descriptionTextBrush;

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateCellsCollection()
		{
			// Takes the hand id of the last cell data entry; each ?. link yields null when stat
			// data, diagram data or the cell list is missing.
			int? lastHandId = _data.GameTypeStatData?
				.GetStatData(_options.FilterId)?
				.PreflopDiagramData?
				.PreflopCellDatas?
				.LastOrDefault().HandId;

			// The cells already cover the newest hand if any cell lists its id among call or raise
			// hands; then, or with no usable id, nothing is rebuilt.
			if(!lastHandId.HasValue || lastHandId.Value == 0 || Cells.Any(x => x.CallHands.Contains(lastHandId.Value) || x.RaiseHands.Contains(lastHandId.Value)))
				return;

			// Flags the view for rebuilding before the old cells are dropped and refilled.
			RequiresUpdate = true;
			Cells.Clear();

			FillCalledHandsAndRaiseHands();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FillCalledHandsAndRaiseHands()
		{
			double averageCalled;
			double averageRaised;

			// The proxy is cut to the solver index and the optional intersection range; the
			// faced-raise exclusion uses the range research or HUD popup setting and is always off
			// for hero statistics.
			PreflopDiagramDataProxy dataProxy = _data.GameTypeStatData?
				.GetStatData(_options.FilterId)?
				.GetPreflopDiagramData()?
				.GetDataProxy(_isSolver, _solverIdx, !_ctx.IsRangeResearchReport, _rangeToIntersect?.Range,
					(_ctx.IsRangeResearchReport
						? ConfigPreflopDiagram.I.ExcludeIfFacedRaiseOrBetInRangeResearch
						: ConfigPreflopDiagram.I.ExcludeIfFacedRaiseOrBetInHudPopups) && !_ctx.IsHerosStatistics,
					!_ctx.IsRangeResearchReport,
					_ctx.HeroId);

			if(dataProxy == null)
				return;

			// A range research custom filter report has no stored filter entity, so its custom
			// filter stands in; with neither there are no cells.
			var key = _options.FilterId.GetEntity<Filter>();
			if(key == null && _ctx.IsRangeResearchReport && _ctx.RangeReseachReport.IsCustomFilterReport)
				key = _ctx.RangeReseachReport.CustomFilter;

			if(key == null)
				return;

			bool isBuildFilterDiagram = BuildFilterDiagram(_ctx, _options, key);

			if(!lastPlayerActionIsRaise.HasValue)
				lastPlayerActionIsRaise = key.IsLastPlayersActionRaise();

			// Two-colour diagram: each cell keeps its raise list and call list apart and gets both
			// averages, so one cell can show both actions.
			if(isBuildFilterDiagram)
			{				
				averageCalled = CalculateAverage(dataProxy.CallHands);
				averageRaised = CalculateAverage(dataProxy.RaiseHands);
				
				// Cell keys come from both dictionaries, so a cell with only calls or only raises
				// still gets an entry.
				foreach(var cellNumb in dataProxy.CallHands.Select(x => x.Key).Union(dataProxy.RaiseHands.Select(x => x.Key)).Distinct())
				{
					var raisedHands = dataProxy.GetHands(true, cellNumb);
					var foldHands = dataProxy.GetHands(false, cellNumb);

					Cells.Add(new PreflopDiagramCellRenderData
						(cellNumb,
							raisedHands,
							foldHands
							, averageCalled
							, averageRaised, lastPlayerActionIsRaise, _data.Player, true, _size, null)
					);

					if(!_ctx.IsRestrictionsApplied)
						continue;

					// Range groups take the hands matching the filter's last action, or both lists
					// merged when that action is unknown.
					List<int> hands = lastPlayerActionIsRaise.HasValue
						? lastPlayerActionIsRaise.Value ? raisedHands : foldHands
							:raisedHands.Union(foldHands).ToList();
					if(hands.Count <= 0)
						continue;
					GetPreflopRangeGroupData(cellNumb).AddPreflopHand(cellNumb, hands);
				}
				return;
			}

			// Unknown last action without a second diagram: raise and call hands are merged into
			// one list per cell and coloured against a single average.
			if(!lastPlayerActionIsRaise.HasValue)
			{
				averageCalled = CalculateAverage(dataProxy.CallHands);
				averageRaised = CalculateAverage(dataProxy.RaiseHands);

				int callCount = dataProxy.CallHands.Count;
				int raiseCount = dataProxy.RaiseHands.Count;
				// Count-weighted mean of the two averages; e.g. 2 call cells averaging 0.5 and 3
				// raise cells averaging 1.0 give (1.0 + 3.0) / 5 = 0.8. With both empty this is
				// NaN, but the loop then adds no cells.
				double averageAll = ((callCount > 0 ? averageCalled * callCount : 0) + (raiseCount > 0 ? averageRaised * raiseCount : 0)) / (callCount + raiseCount);

				foreach(var cellNumb in dataProxy.CallHands.Select(x => x.Key).Union(dataProxy.RaiseHands.Select(x => x.Key)).Distinct())
				{
					var raisedHands = dataProxy.GetHands(true, cellNumb);
					var foldHands = dataProxy.GetHands(false, cellNumb);
					List<int> hands = raisedHands.Union(foldHands).ToList();

					Cells.Add(new PreflopDiagramCellRenderData(cellNumb, hands, new List<int>(), 0, averageAll, lastPlayerActionIsRaise, _data.Player, true, _size, null));

					if(!_ctx.IsRestrictionsApplied)
						continue;

					if(hands.Count <= 0)
						continue;
					GetPreflopRangeGroupData(cellNumb).AddPreflopHand(cellNumb, hands);
				}
				return;
			}

			// Raise-only diagram: only the proxy's raise cells are drawn, with the raise average
			// in the second average slot.
			if(lastPlayerActionIsRaise.Value)
			{
				averageRaised = CalculateAverage(dataProxy.RaiseHands);

				foreach(var raiseCell in dataProxy.RaiseHands)
				{
					Cells.Add(new PreflopDiagramCellRenderData(raiseCell.Key, raiseCell.Value, new List<int>(), 0, averageRaised, lastPlayerActionIsRaise, _data.Player, false, _size, null));

					if(!_ctx.IsRestrictionsApplied)
						continue;

					if(raiseCell.Value.Count > 0)
						GetPreflopRangeGroupData(raiseCell.Key).AddPreflopHand(raiseCell.Key, raiseCell.Value);
				}
				return;
			}

			// Call-only diagram: only call cells are drawn, with an empty raise list and the call
			// average in the first slot.
			averageCalled = CalculateAverage(dataProxy.CallHands);

			foreach(var callCell in dataProxy.CallHands)
			{
				Cells.Add(new PreflopDiagramCellRenderData
					(callCell.Key
					, new List<int>()
					, callCell.Value
					, averageCalled
					, 0, false, _data.Player, false, _size, null));

				if(!_ctx.IsRestrictionsApplied || callCell.Value.Count <= 0)
					continue;

				GetPreflopRangeGroupData(callCell.Key).AddPreflopHand(callCell.Key, callCell.Value);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private double CalculateAverage(Dictionary<byte, List<int>> hands)
		{
			// Each cell's hand count is divided by its cell weight and these ratios are averaged
			// over cells; with weights 6 and 4, counts 6 and 2 give (1.0 + 0.5) / 2 = 0.75. An
			// empty dictionary gives 0.0 / 0, which is NaN.
			return hands.Sum(x => (double)x.Value.Count / PreflopDiagramHelper.GetCellWeight(x.Key))/hands.Count;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool BuildFilterDiagram(StatisticsViewContext ctx, PreflopDiagramOptions options, Filter filter)
		{
			// Checks run in order and the first matching rule returns false; a two-colour diagram
			// is built only when no rule rejects the current view kind.
			if(ConfigPreflopDiagram.I.SeparateAlternativeRangeInStatInfo)
			{
				if(ctx.IsStatsPopup || ctx.IsRangeResearchSingleStatReport)
					return false;
			}
			
			// A null filter passes this rule; only a filter that disables the second diagram stops
			// it here.
			if (filter != null && !filter.BuildSecondDiagram)
				return false;

			if(!ConfigPreflopDiagram.I.DisplayAlternativeRangeInHUD)
			{
				if(ctx.IsHud)
					return false;
			}

			if(!ConfigPreflopDiagram.I.DisplayAlternativeRangeInPopups)
			{
				if(ctx.IsMainPopup || ctx.IsAssignedPopup)
					return false;	
			}

			if(!ConfigPreflopDiagram.I.DisplayAlternativeRangeInStatInfo)
			{
				if(ctx.IsStatsPopup)
					return false;
				
				if(ctx.IsRangeResearchSingleStatReport)
					return false;
			}

			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override FrameworkElement UpdateRootView(FrameworkElement rootView)
		{
			return GetRootView();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override FrameworkElement GetRootView()
		{
			// Restricted contexts get the text list instead of the drawn cells.
			if (_ctx.IsRestrictionsApplied)
				return GetRestrictedView();

			var BASE_rootView = new SimpleGrid
			{
				Width = _size.Edge,
			};

			BASE_rootView.Height = _size.Edge;
			BASE_rootView.Background = PreflopDiagramBrushProvider.GetBackgroundBrush(_options.SizeId);
			
			// Each cell is a thirteenth of the diagram edge, filling a 13 by 13 square.
			var dataRendered = new PreflopDiagramDataRendered(Cells, _size.Edge / 13, PreflopDiagramBrushCache,
															 _size);
			// Enables hover events on individual drawn cells, which open the hand list popup in
			// OnMouseHoverCell.
			DrawnElementMouseEvents.SetEnabled(dataRendered, true);
			DrawnElementMouseEvents.AddMouseHoverDrawnElementHandler(dataRendered, OnMouseHoverCell);
			dataRendered.MouseLeave += PopupTreeHelper.OnMousLeaveRootElement;
			
			BASE_rootView.Children.Add(dataRendered);
			
			// The menu is given the rendered control so each item's CanExecute checks the cells it
			// actually draws.
			BASE_rootView.ContextMenu = GetContextMenu(dataRendered);

			// Overlay drawn above the cells; it ignores hit testing so hovering still reaches the
			// cell control underneath.
			var cardMarkers = new Rectangle
			{
				Fill = PreflopDiagramBrushProvider.GetForegroundBrush(_size.Id),
				IsHitTestVisible = false
			};
			if (_size.ShowCardMarkers)
				cardMarkers.Margin = new Thickness(-10, -10, 0, 0);
			BASE_rootView.Children.Add(cardMarkers);

			// Rounded corners wrap the grid in a ClippingBorder inside an outer grid; AddChild,
			// GetChildrenViews and RemoveChild walk this same nesting.
			if(!_size.CornerRadius.IsAlmostZero())
			{
				var clippingBorder = new ClippingBorder
				{
					CornerRadius = new CornerRadius(_size.CornerRadius),
					Child = BASE_rootView
				};

				return new SimpleGrid { Children = { clippingBorder } };
			}

			// RootView is assigned on the square-corner path.
			this.RootView = BASE_rootView;

			return BASE_rootView;
		}

		/// <summary>
		/// Renders when access to statistics is restricted
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FrameworkElement GetRestrictedView()
		{
			TextBlock tb = GetHandListTextBlock();
			
			// Groups are ordered by their position in the configured group list, not by insertion
			// order.
			var allgroups = PreflopRangeGroupDatas.Values.ToList().SortBy(groupData => ConfigPreflopDiagram.PreflopRangeGroups.IndexOf(groupData.Group));
			
			if (allgroups.Count > 0)
			{
				tb.Inlines.Add(new Run("Total ") { Foreground = descriptionTextBrush });
				
				// The total is the sum of HandsCount over all groups; hovering it opens a popup
				// built from Cells because this run has no Tag.
				var totalRun = new Run(string.Format("{0}", allgroups.Sum(x => x.HandsCount)));
				tb.Inlines.Add(totalRun);
				tb.Inlines.Add(new Run(" hands are known:") { Foreground = descriptionTextBrush });
				MouseHovering.SetEnable(totalRun, true);
				MouseHovering.AddMouseHoverHandler(totalRun, OnMouseHoverCellRestricted);
				// The hover delay depends on whether the view sits in the HUD.
				MouseHovering.SetDelayMs(totalRun, ConfigStatsPopupGeneral.HoverDelay(_ctx.IsHud));
				// Leaving the run clears the bold set on hover and passes the leave on to the
				// popup tree logic.
				totalRun.MouseLeave +=
					(s, e) =>
					{
						totalRun.FontWeight = FontWeights.Normal;
						PopupTreeHelper.OnMousLeaveRootElement(s, e);
					};

				tb.Inlines.Add(new LineBreak());

				for(var i = 0; i < allgroups.Count; i++)
				{
					var data = allgroups[i];
					// The Tag carries the group data that OnMouseHoverCellRestricted reads to
					// choose the hands to list.
					var run = new Run(data.Group.Name) { Tag = data };
					MouseHovering.SetEnable(run, true);
					MouseHovering.AddMouseHoverHandler(run, OnMouseHoverCellRestricted);
					MouseHovering.SetDelayMs(run, ConfigStatsPopupGeneral.HoverDelay(_ctx.IsHud));
					run.MouseLeave +=
						(s, e) =>
						{
							run.FontWeight = FontWeights.Normal;
							PopupTreeHelper.OnMousLeaveRootElement(s, e);
						};
					tb.Inlines.Add(run);

					// Line breaks go between group names, not after the last one.
					if(i != allgroups.Count - 1)
						tb.Inlines.Add(new LineBreak());
				}

				// Resets bold on every run once the pointer leaves the whole text block.
				tb.MouseLeave += (s, e) =>
				{
					tb.Inlines.OfType<Run>().ForEach(y => y.FontWeight = FontWeights.Normal);
				};
			}

			var packed = tb.PackedIntoWrapPanel();

			return packed;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void AddChild(FrameworkElement rootView, FrameworkElement child)
		{
			// With rounded corners, children go into the inner grid held by the ClippingBorder,
			// not into the outer wrapper.
			if(!_size.CornerRadius.IsAlmostZero())
			{
				rootView
						.Cast<SimpleGrid>()
						.Children[0]
						.Cast<ClippingBorder>()
						.Child.Cast<SimpleGrid>()
						.Children.Add
							(child);
						
				return;
			}

			rootView
					.Cast<SimpleGrid>()
					.Children.Add
						(child);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override IEnumerable<FrameworkElement> GetChildrenViews(FrameworkElement rootView)
		{
			if(!_size.CornerRadius.IsAlmostZero())
			{
				// Only the first child, the drawn cell control, is reported; the marker overlay
				// and added children are not.
				yield return rootView
					.Cast<SimpleGrid>()
					.Children[0]
					.Cast<ClippingBorder>()
					.Child.Cast<SimpleGrid>().Children[0].Cast<FrameworkElement>();
					
				yield break;
			}

			yield return rootView
				.Cast<SimpleGrid>()
				.Children[0].Cast<FrameworkElement>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void RemoveChild(FrameworkElement rootView, FrameworkElement child)
		{
			// Removal follows the same nesting as AddChild so it finds the grid the child was
			// added to.
			if(!_size.CornerRadius.IsAlmostZero())
			{
				((rootView.Cast<SimpleGrid>().Children[0].Cast<ClippingBorder>()).Child).Cast<SimpleGrid>().Children.Remove(child);
				return;
			}
			
			rootView.Cast<SimpleGrid>().Children.Remove(child);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnMouseHoverCell(object sender, DrawnElementEventArgs e)
		{
			UIElement senderUIElement = (UIElement)sender;

			// HUD popups can be switched off globally; hovering then does nothing.
			if (_ctx.IsHud && ConfigHudGeneral.I.DisablePopups)
				return;

			var diagramElement = (PreflopDiagramCellDrawnElement)e.DrawnElement;

			// Closes popups from an earlier hover before opening one for this cell.
			PopupTreeHelper.CloseAllChildPopupsOfParentWindow(senderUIElement);

			// The hand list names the hero in hero mode and the single player otherwise, adds an
			// alias provider only for aliases, and passes the cell's raise or call action and
			// number so the player's action can be detected.
			var handListView = HandListView.Create(HandIdViewProps.FromHandIds(diagramElement.HandsIds,
				builder => builder
					.Player(_ctx.IsHerosStatisticsMode ? _ctx.HeroPlayer.Nickname : _data.PlayerAliasKey.SinglePlayer.Nickname)
					.Player(_data.PlayerAliasKey.IsAlias ? new PlayerAliasKeyFocusedPlayerProvider(_data.PlayerAliasKey) : (IFocusedPlayerProvider)null)
					.NoteGroups(_ctx.NoteGroups)
					.DetectPlayerBasedOnFilter(_ctx.IsRangeResearchReport)
					.DetectPlayerIfHeHitedFilterOpps(_ctx.IsRangeResearchReport)
					.DetectedByFilterPlayerHitedAction(diagramElement.IsRaiseCell.HasValue
						? (diagramElement.IsRaiseCell.Value ? ActionTypes.Raise : ActionTypes.Call)
						: (ActionTypes?)null)
					.DetectedByFilterPlayerPocketHandCellNmb(diagramElement.CellNmb)
					.Filter(_options.FilterId)
					.CustomFilter(_ctx.RangeResearchReportCustomFilter))).RestrictHeight();

			var popupWindow = GetPopupWindow(PopupWindow.CreateHandsListPopup(handListView));

			// These links let OnPopupWidnowMouseLeave find the cell control and the exact drawn
			// cell the popup belongs to.
			PopupTreeHelper.SetGuid(senderUIElement, popupWindow);
			PopupTreeHelper.SetParentElement(popupWindow, senderUIElement);
			PopupTreeHelper.SetChildPopupWindow(senderUIElement, popupWindow);
			PopupTreeHelper.SetParentDrawnElement(popupWindow, e.DrawnElement);

			var window = senderUIElement.FindParentWindow();
			if(window != null)
				PopupTreeHelper.SetChildPopupWindow(window, popupWindow);

			popupWindow.Show();

			// The delayed handler passes null arguments, so the leave logic reads the pointer
			// position from Mouse.
			MouseLeaveDelayed.AddMouseLeaveDelayedHandler(popupWindow, (s, e1) => OnPopupWidnowMouseLeave(s, null));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnMouseHoverCellRestricted(object sender, RoutedEventArgs e)
		{
			var run = (Run)sender;

			// Bold marks the hovered run until a MouseLeave handler resets it.
			run.FontWeight = FontWeights.Bold;

			PopupTreeHelper.CloseAllChildPopupsOfParentWindow(run);

			// A group run lists its own hands; the total run lists call or raise hands from Cells
			// by last action, or both when unknown.
			var rangeGroupData = (PreflopRangeGroupData)run.Tag;
			IEnumerable<int> allHands;
			if(rangeGroupData != null)
				allHands = rangeGroupData.HandIds;
			else if(lastPlayerActionIsRaise.HasValue)
				allHands = !lastPlayerActionIsRaise.Value ? Cells.SelectMany((cell) => cell.CallHands): Cells.SelectMany((cell) => cell.RaiseHands);
			else
			{
				var resultRaise = Cells.Select((cell) => cell.RaiseHands).NotNull();
				var resultCall = Cells.Select((cell) => cell.CallHands).NotNull();
				allHands = resultRaise.Union(resultCall).SelectMany(hands => hands);
			}

			// At most 30 hands are passed to the popup's hand list.
			allHands = allHands.Take(30);

			var popupWindow = GetPopupWindow(
				new PopupWindow(5, 5)
				{
					Content = new Grid()
						.AddRow(GridUnitType.Auto)
						.AddRow(GridUnitType.Star)
						.Add(GetHandListTextBlock(rangeGroupData != null ? rangeGroupData.IntersectionRange?.ToRangeString() : null), 0, 0)
						.Add(HandListView.Create(HandIdViewProps.FromHandIds(allHands, BuildRestrictedHandIdViewProps)).RestrictHeight(), 0, 1)
						.WithMargin(0,8,0,0),
					EnableRootScrollViewer = false
				}
			);
			// The total run has no group, so its popup is titled "all hands".
			popupWindow.Title = (((run.Tag as PreflopRangeGroupData)?.Group.Name) ?? "all hands");
			PopupTreeHelper.SetGuid(run, popupWindow);
			PopupTreeHelper.SetParentElement(popupWindow, run);
			PopupTreeHelper.SetChildPopupWindow(run, popupWindow);

			var window = run.FindParentWindow();
			if(window != null)
				PopupTreeHelper.SetChildPopupWindow(window, popupWindow);

			popupWindow.Show();

			MouseLeaveDelayed.AddMouseLeaveDelayedHandler(popupWindow, (s, e1) => OnPopupWindowMouseLeaveRestricted(s, null));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void OnPopupWidnowMouseLeave(object sender, MouseEventArgs e)
		{
			try
			{
				// Closes the whole popup tree when the pointer is over nothing, keeps it while the
				// pointer is back on the same drawn cell, and otherwise closes child popups of
				// whichever window is under the pointer.
				PopupWindow popupWindow = (PopupWindow)sender;

				Guid guid = PopupTreeHelper.GetGuid(popupWindow);
				UIElement uiElement = HitTestHelper.GetElementUnderMouse();

				if(uiElement == null)
				{
					PopupTreeHelper.ClosePopupsTree(guid);
					return;
				}

				if(Equals(uiElement, PopupTreeHelper.GetParentElement(popupWindow)))
				{
					Point position = e != null ? e.GetPosition(uiElement) : Mouse.GetPosition(uiElement);
					object drawnElement = (uiElement as IDrawnElementsHitTester)?.GetHitedDrawnElement(position);

					// Moving to another cell of the same control, or off all cells, closes its
					// popups so a new hover can open a fresh one.
					if(drawnElement == null || drawnElement != PopupTreeHelper.GetParentDrawnElement(popupWindow))
						PopupTreeHelper.CloseAllChildPopupsOfParentWindow(uiElement);

					return;
				}

				Window parentWindow = uiElement.FindParentWindow();
				if(parentWindow == null)
				{
					PopupTreeHelper.ClosePopupsTree(guid);
					return;
				}

				PopupTreeHelper.CloseAllChildPopups(parentWindow);
			}
			catch(Exception ex)
			{
				// Exceptions are logged and not rethrown, since this runs from a mouse event.
				LogSessions.Main.LogException("in OnPopupWidnowMouseLeave", ex);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void OnPopupWindowMouseLeaveRestricted(object sender, MouseEventArgs e)
		{
			PopupWindow popupWindow = (PopupWindow)sender;

			Guid guid = PopupTreeHelper.GetGuid(popupWindow);
			// Uses the element directly under the pointer; a null here means the pointer is
			// outside all application elements.
			DependencyObject depObj = (DependencyObject)Mouse.DirectlyOver;

			if(depObj == null)
			{
				PopupTreeHelper.ClosePopupsTree(guid);
				return;
			}

			// Returning to the run that opened the popup keeps it open.
			if(Equals(depObj, PopupTreeHelper.GetParentElement(popupWindow)))
				return;

			Window parentWindow = depObj.FindParentWindow();
			if(parentWindow == null)
			{
				PopupTreeHelper.ClosePopupsTree(guid);
				return;
			}

			PopupTreeHelper.CloseAllChildPopups(parentWindow);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private PopupWindow GetPopupWindow(PopupWindow window)
		{
			// Every popup is fitted to the working area and can be moved, pinned by right click or
			// moving, and closed by left click.
			window
				.ReduceHeightToFitWorkingArea()
				.ToMoveWindowByLeftMouse()
				.ToPinOnRightClick()
				.ToPinOnMoved()
				.ToCloseOnLeftClick();

			return window;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private TextBlock GetHandListTextBlock(string rangeToAnalyze = null)
		{
			// The optional text shows the group's intersection range above the restricted hand
			// list.
			return new TextBlock
			{
				FontSize = 14,
				Foreground = ConfigPostflopDiagram.RestrictedDiagramTextForegound,
				TextWrapping = TextWrapping.Wrap,
				VerticalAlignment = VerticalAlignment.Center,
				Text = rangeToAnalyze
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private PreflopRangeGroupData GetPreflopRangeGroupData(byte preflopHandNumber)
		{
			PreflopRangeGroup rangeGroup = GetPreflopRangeGroup(preflopHandNumber);

			PreflopRangeGroupData rangeGroupData;

			// Creates the group entry the first time a hand of that group is added.
			if(!PreflopRangeGroupDatas.TryGetValue(rangeGroup, out rangeGroupData))
				PreflopRangeGroupDatas.Add(rangeGroup, rangeGroupData = new PreflopRangeGroupData(rangeGroup));

			return rangeGroupData;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private PreflopRangeGroup GetPreflopRangeGroup(byte preflopHandNumber)
		{
			// The first configured group that hits the hand wins; a hand outside every group
			// throws, stopping the fill.
			PreflopRangeGroup preflopRange = ConfigPreflopDiagram.PreflopRangeGroups.FirstOrDefault(x => x.HitsHand(preflopHandNumber));

			if(preflopRange == null)
				throw new InvalidOperationException($"Can't find preflop group for preflopHandNumber={preflopHandNumber}");


			return preflopRange;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private ContextMenu GetContextMenu(PreflopDiagramDataRendered diagramRendered)
		{
			
			// Each of the four items is enabled only while some rendered cell has data to export.
			return new ContextMenu
			{
				Items =
				{
					new MenuItem
					{
						Header = Properties.MainWindow.CopyOneColorOneWeight,
						Command =
							new RelayCommand(
								() => CopyOneColorOneWeightExecute(ExportPreflopRangeFormats.SimplePostflop)
								, () => diagramRendered.Cells.Any(x => x.HasDataToExport)
							)
					},
					new MenuItem
					{
						Header = Properties.MainWindow.CopyOneColorOneWeightCrev,
						Command =
							new RelayCommand(
								() => CopyOneColorOneWeightExecute(ExportPreflopRangeFormats.CardrunnersEV),
								() => diagramRendered.Cells.Any(x => x.HasDataToExport)
							)
					},

					new MenuItem
					{
						Header = Properties.MainWindow.CopyOneCellOneWeight,
						Command =
							new RelayCommand(
								() => CopyOneCellOneWeightExecute(ExportPreflopRangeFormats.SimplePostflop),
								() => diagramRendered.Cells.Any(x => x.HasDataToExport)
							)
					},

					new MenuItem
					{
						Header = Properties.MainWindow.CopyJustNumbers,
						Command =
							new RelayCommand(
								CopyNumbersExecute,
								() => diagramRendered.Cells.Any(x => x.HasDataToExport)
							)
					},
				}
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CopyNumbersExecute()
		{
			// Copies the numeric export of the current Cells.
			ClipboardHelper.Copy(PreflopDiagramExportHelper.ExportNumbers(Cells).ToString());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CopyOneCellOneWeightExecute(ExportPreflopRangeFormats format)
		{
			try
			{
				// A null result copies nothing; errors are logged and shown to the user in a
				// dialog.
				var result = PreflopDiagramExportHelper.ExportOneCellOneWeight(Cells, format);

				if(result != null)
				{
					ClipboardHelper.Copy(result.ToString());
				}
			}
			catch (Exception ex)
			{
				LogSessions.Main.LogException("in PreflopDiagramViewLogical.CopyOneCellOneWeightExecute", ex);
				Workflow.Get<IMessageDialogService>().ShowOkDialog($"Error: {ex.Message}");
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CopyOneColorOneWeightExecute(ExportPreflopRangeFormats format)
		{
			try
			{
				// An unknown last action is exported as raise.
				var result = PreflopDiagramExportHelper.ExportOneColorOneWeight(Cells, lastPlayerActionIsRaise ?? true, format);

				if(result != null)
					ClipboardHelper.Copy(result.ToString());
			}
			catch(Exception ex)
			{
				LogSessions.Main.LogException("in PreflopDiagramViewLogical.CopyOneColorOneWeightExecute", ex);
				Workflow.Get<IMessageDialogService>().ShowOkDialog($"Error: {ex.Message}");
			}
		}

		static PreflopDiagramViewLogical()
		{
			// Grey brush for the fixed wording in the restricted text list.
			descriptionTextBrush = "#7f7f7f".ToBrush();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private HandIdViewPropsBuilder BuildRestrictedHandIdViewProps(HandIdViewPropsBuilder builder)
		{
			// Restricted hand lists name the stat data's player and alias key, without the hero
			// mode switch used for cell popups.
			return builder
				.Player(_data.Player.Nickname)
				.Player(_data.PlayerAliasKey)
				.DetectPlayerBasedOnFilter(_ctx.IsRangeResearchReport)
				.DetectPlayerIfHeHitedFilterOpps(_ctx.IsRangeResearchReport)
				.Filter(_options.FilterId)
				.CustomFilter(_ctx.RangeResearchReportCustomFilter);
		}
	}
}
