using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Statistic;

namespace ZenreVex.Config
{
    /// <summary>
    /// Lists the user's filters that nothing uses (no cell, display condition or expression of a HUD
    /// or popup profile, no expression stat or badge) and deletes them on demand; base and pack
    /// filters are never listed.
    /// </summary>
    public class FiltersMaintainaceViewModel : global::Common.ObservableObject
    {
        public FiltersMaintainaceViewModel()
        {
            FindUnusedCommand = new RelayCommand(FindUnused);
            // Delete stays disabled until a search has listed at least one filter.
            DeleteUnusedCommand = new RelayCommand(DeleteUnused, () => UnusedFilters.Count > 0);
        }

        public ObservableCollection<Filter> UnusedFilters { get; } = new ObservableCollection<Filter>();

        public ICommand FindUnusedCommand { get; }

        public ICommand DeleteUnusedCommand { get; }

        public void FindUnused()
        {
            // A set removes the duplicate ids the iterator yields and gives one lookup per filter.
            var used = new HashSet<int>(GetUsedFilterIds());
            UnusedFilters.Clear();
            // Base and locked filters are never offered, even when nothing refers to them.
            foreach (var filter in Workflow.Get<Repository<Filter>>().ListObjects.Where(x => !x.IsBase && !x.IsLocked && !used.Contains(x.Id)))
                UnusedFilters.Add(filter);
        }

        public void DeleteUnused()
        {
            var repository = Workflow.Get<Repository<Filter>>();
            foreach (var filter in UnusedFilters.ToList())
            {
                repository.Remove(filter);
                // One event per deleted filter.
                Workflow.EventAggregator.GetEvent<MultiEntityDeleted<Filter>>().Publish(filter);
            }

            UnusedFilters.Clear();
        }

        private static IEnumerable<int> GetUsedFilterIds()
        {
            var popups = Workflow.Get<Repository<HudProfile>>().ListObjects.Select(x => x.Popup)
                .Concat(Workflow.Get<Repository<PopupProfile>>().ListObjects.Select(x => x.Popup));
            var expressions = Workflow.Get<Repository<ExpressionStat>>().ListObjects.Select(x => x.Expression)
                .Concat(Workflow.Get<Repository<Badge>>().ListObjects.Select(x => x.StatisticalExpression));
            foreach (var cell in popups.SelectMany(x => x.GetAllCells()))
            {
                if (cell.Content is StatCellContent<Filter> filterCell)
                    yield return filterCell.EntityId;
                if (cell.Content is StatCellContent<ExpressionStat> expressionCell)
                    expressions = expressions.Append(expressionCell.EntityId.GetEntity<ExpressionStat>()?.Expression);
                if (cell.DisplayOptions == null)
                    continue;
                foreach (int id in cell.DisplayOptions.GetDisplayFiltersIds())
                    yield return id;
                // The opportunities filter counts as used, as well as the display filters.
                yield return cell.DisplayOptions.OpportuniesFilterId;
            }

            // Must run after the cell loop, which appends to the expressions scanned here.
            foreach (int id in expressions.SelectMany(ExpressionHelper.GetFilterIds))
                yield return id;
        }
    }
}
