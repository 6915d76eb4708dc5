/*
 * A Prism composite event for a change in one player's statistics. Its payload carries the alias
 * key, game type and option, the ids of the filters whose data changed, the new statistics and
 * check data, and a hand.
 */
using ZenreVex.DataModel;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using Microsoft.Practices.Prism.Events;
using System.Collections.Generic;

namespace ZenreVex.DataView
{
    public class PsdChanged : CompositePresentationEvent<PsdChangedEventArgs> { }

    public class PsdChangedEventArgs
    {
        public PlayerAliasKey PlayerAliasKey;
        public GameType GameType;
        public GameTypeOption GameTypeOption;
        /// <summary>
        /// FiltersDataChangedEventAggregator calls ForEach on this list, so publishers must set it,
        /// using an empty list when no filter changed.
        /// </summary>
        public List<int> ChangedFiltersIds;
        public PlayerStatisticsData Psd;
        public PlayerCheckData PlayerCheckData;
        public ZenreVex.ParseAndProcess.Hand Hand;
    }
}
