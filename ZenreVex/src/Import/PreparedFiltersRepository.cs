using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Import.Database.Filters;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    /// <summary>
    /// The filters and the postflop groups whose statistics are built, made ready for the filter check
    /// once (again after one of them is saved or deleted), with the short ids the stored statistics use.
    /// </summary>
    public class PreparedFiltersRepository
    {
        private readonly ShortIdsTable _filterIds = new ShortIdsTable("filters_ids");
        private readonly ShortIdsTable _groupIds = new ShortIdsTable("filter_groups_ids");
        private List<FilterCheckProxy> _filters;
        private List<FilterGroupProxy> _groups;

        public PreparedFiltersRepository()
        {
            var events = Workflow.EventAggregator;
            events.GetEvent<MultiEntitySaved<Filter>>().Subscribe(x => Reset());
            events.GetEvent<MultiEntityDeleted<Filter>>().Subscribe(x => Reset());
            events.GetEvent<MultiEntitySaved<FilterGroup>>().Subscribe(x => Reset());
            events.GetEvent<MultiEntityDeleted<FilterGroup>>().Subscribe(x => Reset());
        }

        public void Reset()
        {
            lock (this)
            {
                _filters = null;
                _groups = null;
            }
        }

        public short GetShortId(int filterId) => (short)_filterIds.GetShortId(filterId);

        /// <summary>0 when the short id was given to no filter.</summary>
        public int GetFilterId(short shortId) => _filterIds.GetLongId(shortId);

        /// <summary>0 when the short id was given to no filter group.</summary>
        public int GetFilterGroupId(int shortId) => _groupIds.GetLongId(shortId);

        /// <summary>Every filter (the hand options decide per hand, game type included, whether it applies).</summary>
        public List<FilterCheckProxy> GetFiltersGraphToImport(GameType gameType)
        {
            lock (this)
            {
                if (_filters == null)
                {
                    var groups = GetFilterGroupsToImport(gameType);
                    _filters = Entities<Filter>().Select(f => new FilterCheckProxy(f, GetShortId(f.Id))
                    {
                        BoardGroups = groups.Where(g => f.BoardGroupsIds.Contains(g.FilterGroup.Id)).ToList()
                    }).ToList();
                }
                return _filters;
            }
        }

        /// <summary>Every postflop group, with its card prepared.</summary>
        public List<FilterGroupProxy> GetFilterGroupsToImport(GameType gameType)
        {
            lock (this)
            {
                if (_groups == null)
                    _groups = Entities<FilterGroup>().Select(g => new FilterGroupProxy
                    {
                        FilterGroup = g,
                        ShortId = (ushort)_groupIds.GetShortId(g.Id),
                        FilterCheckProxy = new ObjectReference<FilterCheckProxy>(new FilterCheckProxy(g))
                    }).ToList();
                return _groups;
            }
        }

        private static List<T> Entities<T>() where T : MultiEntity => Workflow.Get<Repository<T>>()?.ListObjects.ToList() ?? new List<T>();
    }
}
