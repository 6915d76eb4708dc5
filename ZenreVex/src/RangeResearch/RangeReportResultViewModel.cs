using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// A built report for its tab: the players found and, for a custom report, its filters' stats
    /// summed over them. An unloaded result (IsLoaded false) reads its data back from the database
    /// when selected.
    /// </summary>
    public class RangeReportResultViewModel : ObservableObject
    {
        private RangeReportResult result;
        private bool isLoaded;
        private bool isSelected;

        public RangeReportResultViewModel(RangeReportResult result)
        {
            this.result = result;
            isLoaded = result.Data != null;
        }

        public RangeReportResult Result => result;

        public bool IsLoaded
        {
            get => isLoaded;
            set
            {
                isLoaded = value;
                RaisePropertyChanged(nameof(IsLoaded));
            }
        }

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                if (value && !IsLoaded)
                {
                    Load();
                }

                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        public List<RangeReportPlayer> Players => result.Data?.Players ?? new List<RangeReportPlayer>();

        /// <summary>
        /// "name: value% (cases/opportunities)" per filter of a custom report.
        /// </summary>
        public List<string> Stats => result.Data?.StatDatas.Select(x =>
            $"{x.Key.GetEntity<Filter>()?.Name ?? x.Key.ToString()}: {x.Value.StatValueDouble():0.#}% ({x.Value.Cases}/{x.Value.Opportunities})").ToList() ?? new List<string>();

        private void Load()
        {
            result = Workflow.Get<IRangeResearchDbService>().GetReport(result.Header.Report.Id) ?? result;
            IsLoaded = result.Data != null;
            RaisePropertyChanged(nameof(Result));
            RaisePropertyChanged(nameof(Players));
            RaisePropertyChanged(nameof(Stats));
        }
    }
}
