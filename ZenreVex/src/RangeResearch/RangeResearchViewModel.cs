using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// The range research window: one RangeReportViewModel per stored report; Add creates and saves
    /// a report, Remove deletes it with its built result.
    /// </summary>
    public class RangeResearchViewModel : ObservableObject
    {
        private RangeReportViewModel selectedReport;

        /// <summary>
        /// Reports are listed in id order and the first one is selected. The field is set directly,
        /// so construction raises no change notification.
        /// </summary>
        public RangeResearchViewModel()
        {
            foreach (RangeReport report in Workflow.Get<Repository<RangeReport>>().ListObjects.OrderBy(x => x.Id))
            {
                Reports.Add(new RangeReportViewModel(report, Workflow.Get<IRangeResearchDbService>()));
            }

            selectedReport = Reports.FirstOrDefault();
            AddCommand = new RelayCommand(Add);
            // Remove can execute only while a report is selected.
            RemoveCommand = new RelayCommand(Remove, () => SelectedReport != null);
        }

        public ObservableCollection<RangeReportViewModel> Reports { get; } = new ObservableCollection<RangeReportViewModel>();

        public RangeReportViewModel SelectedReport
        {
            get => selectedReport;
            set
            {
                selectedReport = value;
                RaisePropertyChanged(nameof(SelectedReport));
            }
        }

        public ICommand AddCommand { get; }

        public ICommand RemoveCommand { get; }

        public void Add()
        {
            // The number comes from the list count, not a running counter. With two reports,
            // removing one and adding another gives "Report 2" again. The game type falls back to
            // 0 when none is configured.
            var report = new RangeReport
            {
                Name = "Report " + (Reports.Count + 1),
                GameTypeOptionId = ConfigGameTypes.I.GameTypes.FirstOrDefault()?.Id ?? 0
            }.SaveEntity();
            var viewModel = new RangeReportViewModel(report, Workflow.Get<IRangeResearchDbService>());
            Reports.Add(viewModel);
            SelectedReport = viewModel;
        }

        public void Remove()
        {
            // The stored result, the entity and the row are removed in that order. Selection then
            // moves to the first report left, or to null when none remain.
            Workflow.Get<IRangeResearchDbService>().DeleteReport(SelectedReport.Model.Id);
            Workflow.Get<Repository<RangeReport>>().Remove(SelectedReport.Model);
            Reports.Remove(SelectedReport);
            SelectedReport = Reports.FirstOrDefault();
        }
    }
}
