/*
 * Lists the hands behind one statistics diagram cell in a HandListView, and puts new hands on top
 * as they arrive. GetRootView builds the whole list from preflop or postflop diagram data,
 * depending on the filter. OnFilterStatDataChanged queues the id of the latest hand and sets
 * RequiresUpdate. UpdateRootView then loads the queued hands that are not yet listed from the
 * database and inserts them into the view that GetRootView returned. It also empties the queue. So
 * GetRootView must run before any UpdateRootView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView.HandList;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    public class HandsContainerViewLogical : FrameworkElementLogical
    {
        private readonly StatisticsViewData statisticsViewData;
        private readonly StatisticsViewContext context;
        private readonly Size maximumSize;
        private readonly Filter filter;
        private readonly bool isPreflop;
        /// <summary>
        /// Passed to GetHandsIdsAll to choose which preflop hand ids are listed. It is null when
        /// the caller gives none.
        /// </summary>
        private readonly bool? preflopHandsFlag;
        /// <summary>
        /// Queue shared between OnFilterStatDataChanged, which adds to it, and UpdateRootView,
        /// which reads and clears it.
        /// </summary>
        private readonly List<int> newHandIds;

        private const int MaxHandsCount = 500;

        public HandsContainerViewLogical(StatisticsViewData statisticsViewData, StatisticsViewContext context, Filter filter, Size maximumSize, bool? preflopHandsFlag = null)
        {
            this.statisticsViewData = statisticsViewData;
            this.context = context;
            this.filter = filter;
            this.maximumSize = maximumSize;
            this.preflopHandsFlag = preflopHandsFlag;
            // Cached for GetRootView only. OnFilterStatDataChanged and UpdateRootView call
            // IsPreflopFilter again.
            isPreflop = filter != null && filter.IsPreflopFilter();
            newHandIds = new List<int>();
        }

        public void OnFilterStatDataChanged()
        {
            int? lastUpdateHandUniqueId;

            // With no filter, nothing is queued and no update is requested.
            if (filter == null)
            {
                return;
            }

            // Preflop filters take the hand from PreflopDiagramData.PreflopCellDatas, others from
            // PostflopDiagramData.HandsIds. A missing level anywhere on the path leaves the id
            // null.
            if (filter.IsPreflopFilter())
            {
                if (statisticsViewData.StatData == null)
                {
                    lastUpdateHandUniqueId = (int?)null;
                }
                else
                {
                    if (statisticsViewData.StatData.PreflopDiagramData == null)
                    {
                        lastUpdateHandUniqueId = (int?)null;
                    }
                    else
                    {
                        List<PreflopCellHandData> preflopCellDatas = statisticsViewData.StatData.PreflopDiagramData.PreflopCellDatas;
                        if (preflopCellDatas == null || preflopCellDatas.Count == 0)
                        {
                            lastUpdateHandUniqueId = (int?)null;
                        }
                        else
                        {
                            // An empty preflop cell list queues nothing, like a null one.
                            // Only the final entry is queued, on the
                            // assumption that the newest hand is appended last.
                            lastUpdateHandUniqueId = preflopCellDatas.Last().HandId;
                        }
                    }
                }
            }
            else
            {
                if (statisticsViewData.StatData == null)
                {
                    lastUpdateHandUniqueId = (int?)null;
                }
                else
                {
                    PostflopDiagramDataMemoryLight postflopDiagramData = statisticsViewData.StatData.PostflopDiagramData;
                    if (postflopDiagramData == null)
                    {
                        lastUpdateHandUniqueId = (int?)null;
                    }
                    else
                    {
                        List<PostflopCellHandData> handsIds = postflopDiagramData.HandsIds;
                        if (handsIds == null || handsIds.Count == 0)
                        {
                            lastUpdateHandUniqueId = (int?)null;
                        }
                        else
                        {
                            // Same rule as the preflop branch: an empty HandsIds list queues nothing, and
                            // only the last entry is taken as the new hand.
                            lastUpdateHandUniqueId = handsIds.Last().HandId;
                        }
                    }
                }
            }

            // Example: if HandsIds ends with HandId 42, then 42 is queued and the view is marked
            // for update. A null id changes nothing.
            if (lastUpdateHandUniqueId.HasValue)
            {
                newHandIds.Add(lastUpdateHandUniqueId.Value);
                RequiresUpdate = true;
            }
        }

        public override FrameworkElement UpdateRootView(FrameworkElement rootView)
        {
            // rootView must be the HandListView built by GetRootView, whose DataContext is a
            // HandViewsLazyCollection; any other element fails this cast.
            HandViewsLazyCollection handList = (HandViewsLazyCollection)((HandListView)rootView).DataContext;

            // Queued ids already present in the list, matched by IdInDatabase, are skipped. The
            // rest load with inline stats and notes.
            foreach (Hand hand in HandsFromDatabaseProvider
                .ToHandsFromDatabase(newHandIds.Where(x => !handList.Any(y => y.Hand.IdInDatabase == x)), loadInlineStats: true, loadNotes: true))
            {
                FilterGroup filterGroup;
                // Preflop hands are listed without a filter group.
                if (filter.IsPreflopFilter())
                {
                    filterGroup = null;
                }
                else
                {
                    // The filter group comes from the last HandsIds entry for this hand. Its
                    // FilterGroupId is turned into a long id and then resolved to the FilterGroup
                    // entity.
                    List<PostflopCellHandData> handsIds = statisticsViewData.StatData?.PostflopDiagramData.HandsIds;
                    filterGroup = handsIds == null
                        ? null
                        : handsIds
                            .Last(x => x.HandId == hand.IdInDatabase)
                            .FilterGroupId
                            .GetFilterGroupLongId()
                            .GetEntity<FilterGroup>();
                }

                // Index 0 puts the newest hand on top. Each new row gets the focused player from
                // the current data and context, and the same collection as its replayer hand list.
                handList.Insert(
                    0,
                    new HandViewPropsBuilder(hand)
                        .Player(HandList.FocusedPlayerProviderFactory.FromContext(statisticsViewData, context))
                        .Group(filterGroup)
                        .Build()
                        .WithReplayerHandListProvider(handList));
            }

            // Clearing keeps these ids from being loaded again on the next update.
            newHandIds.Clear();

            return (HandListView)rootView;
        }

        public override FrameworkElement GetRootView()
        {
            HandListView handListView = null;

            // With no stat data or no filter, and likewise when the chosen diagram data is
            // missing, the code falls through to an empty HandListView.
            if (statisticsViewData.StatData != null && filter != null)
            {
                if (isPreflop && statisticsViewData.StatData.PreflopDiagramData != null)
                {
                    var statData = statisticsViewData.StatData;
                    // GetHandsIdsAll picks the ids using preflopHandsFlag. FromHandIds then runs
                    // ConfigureHandIdViewProps on a builder for each id.
                    IEnumerable<int> handsIdsAll = statData == null ? (IEnumerable<int>)null : statData.PreflopDiagramData.GetHandsIdsAll(preflopHandsFlag);

                    handListView = HandListView.Create(HandIdViewProps.FromHandIds(handsIdsAll, ConfigureHandIdViewProps));
                }
                else if (!isPreflop && statisticsViewData.StatData.PostflopDiagramData != null && statisticsViewData.StatData.PostflopDiagramData.HandsIds != null)
                {
                    // HandsIds can list a hand more than once. DistinctBy on HandId keeps one row
                    // per hand, so the ids 7, 7, 9 give two rows.
                    handListView = HandListView.Create(
                        statisticsViewData.StatData.PostflopDiagramData.HandsIds
                            .DistinctBy(
                                x => (IComparable)x.HandId,
                                x => x.HandId)
                            .Select(
                                CreateHandIdViewProps)
                            .ToList());
                }
            }

            // The size limits are set on the empty fallback list as well.
            HandListView result = this.SetProperties(handListView ?? new HandListView());
            result.MaxWidth = maximumSize.Width;
            result.MaxHeight = maximumSize.Height;
            return result;
        }

        /// <summary>
        /// Builds the row for a preflop hand. It sets the nickname, and adds an alias-based focused
        /// player when PlayerAliasKey is an alias. It also sets player detection for range research
        /// reports, the filter id and the note groups. No filter group is set.
        /// </summary>
        private HandIdViewPropsBuilder ConfigureHandIdViewProps(HandIdViewPropsBuilder a)
        {
            return a.Player(statisticsViewData.Player.Nickname)
                    .Player(statisticsViewData.PlayerAliasKey.IsAlias
                                ? new PlayerAliasKeyFocusedPlayerProvider(statisticsViewData.PlayerAliasKey)
                                : null)
                    .DetectPlayerBasedOnFilter(context.IsRangeResearchReport)
                    .Filter(filter.Id)
                    .NoteGroups(context.NoteGroups);
        }

        /// <summary>
        /// Builds the row for a postflop hand in the same way, except that the nickname comes from
        /// statisticsViewData.Nickname. It also adds the FilterGroup resolved from the entry's own
        /// FilterGroupId, and returns the built props.
        /// </summary>
        private HandIdViewProps CreateHandIdViewProps(PostflopCellHandData a)
        {
            return new HandIdViewPropsBuilder(a.HandId)
                   .Player(statisticsViewData.Nickname)
                   .Player(statisticsViewData.PlayerAliasKey.IsAlias
                               ? new PlayerAliasKeyFocusedPlayerProvider(statisticsViewData.PlayerAliasKey)
                               : null)
                   .DetectPlayerBasedOnFilter(context.IsRangeResearchReport)
                   .Group(a.FilterGroupId.GetFilterGroupLongId().GetEntity<FilterGroup>())
                   .NoteGroups(context.NoteGroups)
                   .Filter(filter.Id)
                   .Build();
        }
    }
}
