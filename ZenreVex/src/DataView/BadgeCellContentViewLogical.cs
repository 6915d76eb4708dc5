/*
 * Decides whether one badge cell shows its badge, and builds the view for it. Visibility starts
 * from the cached badge set for this player alias and game type. OnBadgeActivated and
 * OnBadgeDeactivated then switch it, and each sets RequiresUpdate only when the state really
 * changes. When visible, BadgeViewLogical draws the badge.
 */
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Database;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public class BadgeCellContentViewLogical : FrameworkElementLogical
    {
        private readonly BadgeCellContent badgeCellContent;
        public bool IsVisible;
        private StatisticsViewContext Context;
        private readonly StatisticsViewData statisticsViewData;

        /// <summary>
        /// Fetched once for the type. The constructor reads it with ?., so a null cache leaves
        /// every cell hidden.
        /// </summary>
        private static BadgesCache badgesCache;

        static BadgeCellContentViewLogical()
        {
            badgesCache = Workflow.Get<BadgesCache>();
        }

        public BadgeCellContentViewLogical(BadgeCellContent badgeCellContent, StatisticsViewData data, StatisticsViewContext context)
        {
            this.badgeCellContent = badgeCellContent;
            statisticsViewData = data;
            Context = context;
            // Shown from the start when the player already earns the badge in this game type.
            IsVisible = data.GameTypeOption != null && badgesCache?.GetItem(new PlayerGameTypeId
            {
                PlayerAliasKey = data.PlayerAliasKey,
                GameTypeId = data.GameTypeOption.Id
            })?.Contains(badgeCellContent.EntityId) == true;
        }

        public void OnBadgeDeactivated()
        {
            if (IsVisible)
            {
                IsVisible = false;
                RequiresUpdate = true;
            }
        }

        public void OnBadgeActivated()
        {
            if (!IsVisible)
            {
                IsVisible = true;
                RequiresUpdate = true;
            }
        }

        public override FrameworkElement GetRootView()
        {
            if (!IsVisible)
            {
                // A hidden cell still gets a collapsed element rather than null, so the caller
                // always receives a view.
                return new FrameworkElement { Visibility = Visibility.Collapsed };
            }

            // The tooltip shows only when the cell has no assigned popup, or its popup id is 0.
            FrameworkElement frameworkElement = new BadgeViewLogical(badgeCellContent.Badge)
            {
                DisplayTooltip = badgeCellContent.IsPopupAssigned == false || badgeCellContent.AssignedPopupId == 0
            }.GetRootView();

            return this.SetProperties(frameworkElement);
        }
    }
}
