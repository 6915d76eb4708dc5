/*
 * Builds the text shown in one statistics cell for a filter and the popups attached to it. Update
 * turns a StatCellContent, the view data and the context into display fields: the value string,
 * opportunity count, a vs-hero variant, fonts, opacities and colours. UpdateRootView renders those
 * fields into a TextBlock, either as plain text or as a sequence of Runs. GetRootView creates that
 * TextBlock, and the constructor calls Update first so the fields are ready. AssignPopup chooses
 * hover or click popups from the cell settings and the computed opportunity count, and the two
 * data-changed handlers recompute state and set RequiresUpdate.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.DataView.LogicalTree;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
	public class FilterCellContentViewLogical : FrameworkElementLogical, LogicalTree.Helpers.IAssignPopupHelper
	{
		/// <summary>
		/// Cell position and table size, used only to build the StatNoteMarkerVisibilityController
		/// in UpdateRootView.
		/// </summary>
		private readonly int m_xCoordinate;

		private readonly int m_yCoordinate;

		private readonly int m_xDimension;

		private readonly int m_yDimension;

		/// <summary>
		/// Resolved once from the cell's entity id. When it is null the cell always shows "--", and
		/// neither the stat popup nor the description popup is attached.
		/// </summary>
		private readonly Filter m_filter;

		public FontOptions Font;

		public FontOptions VsHeroFont;

		public string StatValueString;

		public bool ShowOpportunities;

		public int Opportunities;

		public FontOptions OpportunitiesFontOptions;

		public bool ShowVsHeroStatValue;

		public bool SubstituteByVsHero;

		public bool ShowVsHeroOpportunities;

		public string StatValueStringVsHero;

		public int OpportunitiesVsHero;

		private StatCellContent m_statCellContent;

		private StatisticsViewData m_data;

		private StatisticsViewContext m_context;

		/// <summary>
		/// Foreground opacity for the main value and its count; m_vsHeroOpacity plays the same role
		/// for every vs-hero Run.
		/// </summary>
		private double Opacity = 1;

		private double m_vsHeroOpacity = 1;

		/// <summary>
		/// Set when restrictions are applied and the filter depends on the board or hole cards.
		/// Such cells skip the stat lookup and get no default popup.
		/// </summary>
		private bool m_isLimiterDependent;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public FilterCellContentViewLogical(StatCellContent statCellContent, StatisticsViewData data, StatisticsViewContext context,
			int xCoordinate, int yCoordinate, int xDimension, int yDimension)
		{
			// Resolved before Update because Update reads m_filter.
			m_filter = statCellContent.EntityId.GetFilter();
			m_xCoordinate = xCoordinate;
			m_yCoordinate = yCoordinate;
			m_xDimension = xDimension;
			m_yDimension = yDimension;
			Update(statCellContent, data, context);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Update(StatCellContent statCellContent, StatisticsViewData data, StatisticsViewContext context)
		{
			m_statCellContent = statCellContent;
			m_data = data;
			m_context = context;
			// Both fonts are rebuilt on every Update before the colour ranges below adjust their
			// Foreground; VsHeroFont differs from Font only by underlining.
			Font = (statCellContent.FontOptions ?? FontOptions.Default).Clone();
			VsHeroFont = Font.Clone();
			VsHeroFont.IsUnderlined = true;
			VerticalAlignment = statCellContent.VerticalAlignment;
			HorizontalAlignment = statCellContent.HorizontalAlignment;

			m_isLimiterDependent = m_context.IsRestrictionsApplied && m_filter != null &&
								   (m_filter.DependsOnBoard() || m_filter.DependsOnHoleCardsPs());
			// A limiter-dependent cell gets null statData, so it always takes the "--" branch.
			StatData statData = m_isLimiterDependent ? null : data.GameTypeStatData?.GetStatData(statCellContent.EntityId);
			// Real values appear only when a stat exists, the filter resolved, and the filter is
			// either unlocked or its pack is purchased.
			if (statData != null && m_filter != null &&
				(!m_filter.IsLocked || context.IsPackPurchased(m_filter.PackId)))
			{
				// Values below the small-sample threshold are drawn faded; Opacity is reset to 1
				// first, so a later Update with enough data restores full opacity.
				Opacity = 1;
				if (statData.Opportunities < ConfigDataViewGeneral.I.MaxOppsToEnableStatOpacity)
				{
					Opacity = ConfigDataViewGeneral.I.StatOpacityInCaseOfSmallSample;
				}

				StatValue val = StatValueHelper.GetStatValue(statData.Cases, statData.Opportunities);

				StatValueString = StatValueHelper.AddPrecedingZeroIfNeeded(val.ValueString, context);

				Opportunities = val.Opps;

				// The count is shown only for small samples: with MaxOppsToShowOpps at 50, 30
				// opportunities shows the count and 80 does not. In a HUD it also needs the HUD
				// ShowOpportunities setting.
				ShowOpportunities = val.Opps <= ConfigDataViewGeneral.I.MaxOppsToShowOpps &&
									(!context.IsHud || ConfigHudDataView.I.ShowOpportunities);
				OpportunitiesFontOptions = new FontOptions
				{
					FontSize = ConfigDataViewGeneral.I.OppsFontSize,
					Foreground = ConfigDataViewGeneral.I.OppsForegroundBrush
				};

				StatValue vsHeroStatValue = statData.VsHeroStatValue(context.HeroId);

				// Needs a vs-hero value, no opt-out on the cell, auto vs-hero enabled in the HUD
				// or popup config (whichever applies), and at least that config's minimum
				// opportunities.
				ShowVsHeroStatValue = vsHeroStatValue.Value.HasValue && !m_statCellContent.DoNotShowVsHeroStatInScopes &&
									  (context.IsHud
										   ? ConfigHudDataView.I.ShowAutoVsHero
										   : ConfigPopupDataView.I.ShowAutoVsHero) &&
									  vsHeroStatValue.Opps >= (context.IsHud
												 ? ConfigHudDataView.I.MinOppsToShowAutoVsHero
												 : ConfigPopupDataView.I.MinOppsToShowAutoVsHero);

				OpportunitiesVsHero = vsHeroStatValue.Opps;
				m_vsHeroOpacity = 1;
				if (OpportunitiesVsHero < ConfigDataViewGeneral.I.MaxOppsToEnableStatOpacity)
				{
					m_vsHeroOpacity = ConfigDataViewGeneral.I.StatOpacityInCaseOfSmallSample;
				}

				// Uses the same checks with its own opt-out flag and minimum, and is never set in
				// hero statistics mode. When true, UpdateRootView shows only the vs-hero value.
				SubstituteByVsHero = !m_context.IsHerosStatisticsMode && vsHeroStatValue.Value.HasValue &&
									 !m_statCellContent.DoNotSubstituteByVsHeroStat &&
									 (context.IsHud
										  ? ConfigHudDataView.I.ShowAutoVsHero
										  : ConfigPopupDataView.I.ShowAutoVsHero) &&
									 vsHeroStatValue.Opps >= (context.IsHud
												? ConfigHudDataView.I.MinOppsToSubstituteByAutoVsHero
												: ConfigPopupDataView.I.MinOppsToSubstituteByAutoVsHero);

				ShowVsHeroOpportunities = vsHeroStatValue.Opps <= ConfigDataViewGeneral.I.MaxOppsToShowOpps &&
										  (!context.IsHud || ConfigHudDataView.I.ShowOpportunities);

				StatValueStringVsHero =
					StatValueHelper.AddPrecedingZeroIfNeeded(vsHeroStatValue.ValueString, context);
			}
			else
			{
				StatValueString = "--";
				ShowOpportunities = ShowVsHeroStatValue = SubstituteByVsHero = ShowVsHeroOpportunities = false;
				// The placeholder is drawn faded, and every optional part is switched off by the
				// line above.
				Opacity = ConfigDataViewGeneral.I.StatOpacityInCaseOfSmallSample;
			}

			if (statCellContent.ColorRanges != null && statCellContent.ColorRanges.Count > 0)
			{
				// With a dependency id, the colour comes from that other stat, and recolouring is
				// skipped entirely while restrictions are applied.
				if (statCellContent.ColorRangesDependancyId != 0)
				{
					if (!context.IsRestrictionsApplied)
					{
						// A null colour from GetColor keeps the current Foreground.
						Font.Foreground = ColorRangesHelper.GetColor(statCellContent.ColorRanges,
							m_data.GameTypeStatData?.GetStatData(statCellContent.ColorRangesDependancyId)?.StatValueDouble()) ?? Font.Foreground;
						VsHeroFont.Foreground = ColorRangesHelper.GetColor(statCellContent.ColorRanges,
							m_data.GameTypeStatData?.GetStatData(statCellContent.ColorRangesDependancyId)?.StatValueDouble()) ?? VsHeroFont.Foreground;
					}
				}
				else if (context.IsRestrictionsApplied)
				{
					// Under restrictions only the first two colour ranges are consulted.
					Font.Foreground = ColorRangesHelper.GetColor(statCellContent.ColorRanges.Take(2).ToList(),
						statData?.StatValue?.Value) ?? Font.Foreground;
					VsHeroFont.Foreground = ColorRangesHelper.GetColor(statCellContent.ColorRanges.Take(2).ToList(),
						statData?.VsHeroStatValue(context.HeroId)?.Value) ?? VsHeroFont.Foreground;
				}
				else
				{
					Font.Foreground = ColorRangesHelper.GetColor(statCellContent.ColorRanges,
						statData?.StatValue?.Value) ?? Font.Foreground;
					VsHeroFont.Foreground = ColorRangesHelper.GetColor(statCellContent.ColorRanges,
						statData?.VsHeroStatValue(context.HeroId)?.Value) ?? VsHeroFont.Foreground;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override FrameworkElement UpdateRootView(FrameworkElement rootView)
		{
			// The cast assumes a TextBlock, as created by GetRootView.
			TextBlock root = (TextBlock) rootView;

			// Cleared so repeated updates do not append duplicate Runs.
			root.Inlines.Clear();

			if (!m_context.IsRangeResearchReport)
			{
				// The note marker controller is attached in every view except range research
				// reports.
				StatNoteMarkerVisibilityController.SetStatNoteMarkerVisibilityController(root,
					new StatNoteMarkerVisibilityController(root, m_data, m_statCellContent.EntityId, m_xCoordinate,
						m_yCoordinate, m_xDimension, m_yDimension));
			}

			// The substitute layout is a leading space plus the vs-hero value, and the count has
			// no parentheses.
			if (SubstituteByVsHero)
			{
				root.Inlines.Add(
					new Run($" {StatValueStringVsHero}")
						.WithFontOptions(VsHeroFont)
						.WithForegroundOpacity(m_vsHeroOpacity));
				if (ShowVsHeroOpportunities)
				{
					root.Inlines.Add(
						new Run($"{OpportunitiesVsHero}")
							.WithFontOptions(OpportunitiesFontOptions)
							.WithForegroundOpacity(m_vsHeroOpacity));
				}

				return root;
			}

			// With nothing extra to show, the value goes into Text instead of Runs, and the brush
			// is rebuilt from the foreground string with Opacity applied.
			if (!ShowOpportunities && !ShowVsHeroStatValue)
			{
				root.Text = StatValueString;
				root.WithFontOptions(Font);
				root.Foreground = (root.Foreground?.ToString() ?? FontOptions.Default.Foreground)
					.ToBrush(Opacity);
				return root;
			}

			// Example with scopes on: value "25", count 12, vs-hero "30" with count 8 renders as
			// 25(12)(30(8)).
			root.Inlines.Add(
				new Run(StatValueString)
					.WithFontOptions(Font)
					.WithForegroundOpacity(Opacity));

			if (ShowOpportunities)
			{
				root.Inlines.Add(
					new Run(
							$"{(ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? "(" : null)}{Opportunities}{(ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? ")" : null)}")
						.WithFontOptions(OpportunitiesFontOptions)
						.WithForegroundOpacity(Opacity));
			}

			if (ShowVsHeroStatValue)
			{
				root.Inlines.Add(
					new Run("(")
						.WithFontOptions(Font)
						.WithForegroundOpacity(m_vsHeroOpacity));
				root.Inlines.Add(
					new Run(StatValueStringVsHero)
						.WithFontOptions(VsHeroFont)
						.WithForegroundOpacity(m_vsHeroOpacity));
				if (ShowVsHeroOpportunities)
				{
					root.Inlines.Add(
						new Run(
								$"{(ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? "(" : null)}{OpportunitiesVsHero}{(ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? ")" : null)}")
							.WithFontOptions(OpportunitiesFontOptions)
							.WithForegroundOpacity(m_vsHeroOpacity));
				}
				root.Inlines.Add(
					new Run(")")
						.WithFontOptions(Font)
						.WithForegroundOpacity(m_vsHeroOpacity));
			}

			return root;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override FrameworkElement GetRootView()
		{
			TextBlock root = new TextBlock();
			UpdateRootView(root);
			// BlockLineHeight fixes each line at the main font size even though the count Runs use
			// OppsFontSize.
			root.LineHeight = Font.FontSize;
			root.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;

			return this.SetProperties(root);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AssignPopup(FrameworkElement element)
		{
			// The assigned popup opens on hover only when click-opening is off. Otherwise the
			// default popup is used unless the cell is limiter-dependent or the config hides it
			// when an assigned popup exists.
			if (m_statCellContent.IsPopupAssigned && m_statCellContent.AssignedPopupId != 0 &&
				!ConfigStatsPopupGeneral.I.OpenAssignedPopupOnMouseClick)
			{
				new PopupTreeController(element, OpenAssignedPopup,
					ConfigStatsPopupGeneral.HoverDelay(m_context.IsHud));
			}
			else if (!m_isLimiterDependent && (m_statCellContent.AssignedPopupId == 0 ||
											   !ConfigStatsPopupGeneral.I.HideDefaultPopupIfAssigned))
			{
				// A non-zero count gives the stat popup; with no count but a resolved filter, the
				// filter description is shown instead.
				if (Opportunities != 0)
				{
					new PopupTreeController(element, OpenStatPopup,
						ConfigStatsPopupGeneral.HoverDelay(m_context.IsHud));
				}
				else if (m_filter != null)
				{
					new PopupTreeController(element, OpenDescriptionPopup,
						ConfigStatsPopupGeneral.HoverDelay(m_context.IsHud));
				}
			}

			// Click-opening is handled separately and can coexist with a default hover popup from
			// the branch above.
			if (m_statCellContent.IsPopupAssigned && m_statCellContent.AssignedPopupId != 0 &&
				ConfigStatsPopupGeneral.I.OpenAssignedPopupOnMouseClick)
			{
				StatsTableCellPopupHelper.AssignPopupOnClick(element, m_statCellContent.AssignedPopupId, m_data,
					m_context.Clone(c =>
					{
						c.IsHud = false;
						c.IsAssignedPopup = true;
					}));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnColoraDependancyFilterDataChanged()
		{
			// Recomputes only the colour from the dependency stat, leaving values untouched.
			string color = ColorRangesHelper.GetColor(m_statCellContent.ColorRanges, m_data.GameTypeStatData
				?.GetStatData(m_statCellContent.ColorRangesDependancyId)?.StatValueDouble());
			// Fonts are updated and a refresh requested only for a non-null colour that differs
			// from either font's current colour.
			if (color != null && (color != Font.Foreground || color != VsHeroFont?.Foreground))
			{
				Font.Foreground = color;
				if (VsHeroFont != null)
				{
					VsHeroFont.Foreground = color;
				}

				RequiresUpdate = true;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnFilterDataChanged()
		{
			// When m_data lacks StatData, a clone carrying this cell's stat is passed. Update
			// stores it, so the clone replaces m_data.
			Update(m_statCellContent,
				m_data.StatData != null ? m_data : m_data.Clone()
					.WithStatData(m_data.GameTypeStatData?.GetStatData(m_statCellContent.EntityId)),
				m_context);
			RequiresUpdate = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			// Debug text, for example "25 30h[Name]", "30h[Name]" when substituted, or "25 [null]"
			// without a vs-hero value or filter.
			string s = null;
			if (SubstituteByVsHero)
			{
				s = $"{StatValueStringVsHero}h";
			}
			else
			{
				s = StatValueString + " " +
					(ShowVsHeroStatValue
						 ? $"{StatValueStringVsHero}h"
						 : null);
			}

			s += $"[{(m_filter != null ? m_filter.Name : "null")}]";

			return s;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Window OpenAssignedPopup()
		{
			// Each popup factory returns null when HUD popups are disabled in the HUD.
			if (m_context.IsHud && ConfigHudGeneral.I.DisablePopups)
			{
				return null;
			}

			return StatsTableCellPopupHelper.GetAssignedPopupWindow(m_statCellContent.AssignedPopupId, m_data,
				m_context.Clone(c =>
				{
					c.IsHud = false;
					c.IsAssignedPopup = true;
				}));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Window OpenStatPopup()
		{
			if (m_context.IsHud && ConfigHudGeneral.I.DisablePopups)
			{
				return null;
			}

			// The stat popup receives a data clone carrying this cell's stat and a non-HUD
			// context.
			return StatsTableCellPopupHelper.GetFilterStatPopupWindow(m_statCellContent,
				m_data.Clone().WithStatData(m_data.GameTypeStatData.GetStatData(m_statCellContent.EntityId)),
				m_context.Clone(c => { c.IsHud = false; }));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Window OpenDescriptionPopup()
		{
			if (m_context.IsHud && ConfigHudGeneral.I.DisablePopups)
			{
				return null;
			}

			// The description window can be dragged with either mouse button and closes on a right
			// click.
			return PopupWindow.Create(m_filter.GetDescriptionView(true))
				.ToMoveWindowByLeftMouse(true)
				.ToMoveByRightMouse(true)
				.ToCloseOnRightClick(true, null);
		}
	}
}
