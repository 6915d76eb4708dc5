using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common;
using ZenreVex.DataView.Reports;

namespace ZenreVex.DataView
{
    public partial class ReportFilterStateViewModel
    {
        /// <summary>
        /// Restores the saved state: the recent files that still load, then the chosen file (put
        /// first, so it is loaded) or the custom filter.
        /// </summary>
        public ReportFilterStateViewModel(IReportFiltersStateChangedObserver observer, IReportFilterSaveLoad saveLoad, ReportFiltersStateInfo savedState)
        {
            _reportFiltersStateChangedObserver = observer;
            FilterCells = new ObservableCollection<ReportFilterCellViewModel>();
            RemoveFilterCellCommand = new RelayCommand<ReportFilterCellViewModel>(RemoveFilterCellCommand_Executed);
            LastFiltersDialog = new ReportLastFiltersDialogViewModel();
            LastFiltersDialog.FilterActivated += HandleFilterActivated;
            FileDialog = new ReportFilterFileDialogViewModel(saveLoad, this);
            FileDialog.FilterFileSavedAs += HandleFilterFileSavedAs;
            FileDialog.FilterFileChanged += HandleFilterFileChanged;
            FileDialog.FilterFileOpened += HandleFilterActivated;
            // Runs before the saved state is read, so the early return below still leaves what
            // UpdateReportFilterModel(null) sets up.
            UpdateReportFilterModel(null);

            if (savedState == null)
                return;

            // Files whose Load gives null drop out of the recent list without notice.
            var files = savedState.LastFiltersFiles.Select(saveLoad.Load).Where(x => x != null).ToList();
            var active = files.FirstOrDefault(x => x.FileName == savedState.ActiveFilterFile);
            // When the active file is found, any saved custom filter is ignored.
            if (active != null)
            {
                files.Remove(active);
                files.Insert(0, active);
                HandleFiltersLoaded(files);
                return;
            }

            // With no active file found, the list is filled but no file is activated, and the
            // saved custom filter, if any, is loaded.
            LastFiltersDialog.HandleFiltersLoaded(files);
            if (savedState.CustomFilter != null)
                LoadFilter(savedState.CustomFilter);
        }
    }
}
