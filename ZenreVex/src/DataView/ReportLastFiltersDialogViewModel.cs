using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Common;
using ZenreVex.DataView.Reports;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The recent filter files, the latest used first; the active one is marked. Choosing one
    /// raises FilterActivated.
    /// </summary>
    public class ReportLastFiltersDialogViewModel : ObservableObject
    {
        /// <summary>
        /// The cap is applied both when the list is loaded and when a file becomes active.
        /// </summary>
        public const int MaxFiltersCount = 10;

        public ReportLastFiltersDialogViewModel()
        {
            ActivateFilterCommand = new RelayCommand<ReportLastFilterViewModel>(x => FilterActivated?.Invoke(x.Model));
        }

        public event Action<ReportFilterFileInfo> FilterActivated;

        public ObservableCollection<ReportLastFilterViewModel> LastFilters { get; } = new ObservableCollection<ReportLastFilterViewModel>();

        public RelayCommand<ReportLastFilterViewModel> ActivateFilterCommand { get; }

        public void HandleFiltersLoaded(List<ReportFilterFileInfo> filters)
        {
            // The list is replaced wholesale: at most the first ten entries are kept, and none is
            // marked active.
            LastFilters.Clear();
            foreach (var filter in filters.Take(MaxFiltersCount))
                LastFilters.Add(new ReportLastFilterViewModel(filter));
        }

        /// <summary>The file (null: a custom filter) becomes the active one and moves to the top.</summary>
        public void HandleActiveFilterSwitched(ReportFilterFileInfo fileInfo)
        {
            if (fileInfo != null)
            {
                // Entries match by FileName. An old entry is removed so the file appears once, and
                // a fresh view model replaces it.
                var item = LastFilters.FirstOrDefault(x => x.Model.FileName == fileInfo.FileName);
                if (item != null)
                    LastFilters.Remove(item);
                LastFilters.Insert(0, new ReportLastFilterViewModel(fileInfo));
                // Trims from the bottom. With ten entries and a new file, the eleventh, oldest one
                // is dropped.
                while (LastFilters.Count > MaxFiltersCount)
                    LastFilters.RemoveAt(LastFilters.Count - 1);
            }

            // A null fileInfo leaves the order alone and clears every mark.
            foreach (var item in LastFilters)
                item.IsActive = fileInfo != null && item.Model.FileName == fileInfo.FileName;
        }

        /// <summary>The entry of the previous path now stands for the file under its new name.</summary>
        public void HandleFilterFileNameChanged(ReportFilterFileInfo fileInfo, string previousPath)
        {
            // Nothing happens when no entry has the previous path; the renamed file is not added.
            var item = LastFilters.FirstOrDefault(x => x.Model.FileName == previousPath);
            if (item != null)
                LastFilters[LastFilters.IndexOf(item)] = new ReportLastFilterViewModel(fileInfo) { IsActive = item.IsActive };
        }
    }

    public class ReportLastFilterViewModel : ObservableObject
    {
        private bool isActive;

        public ReportLastFilterViewModel(ReportFilterFileInfo model)
        {
            Model = model;
        }

        public ReportFilterFileInfo Model { get; }

        /// <summary>
        /// Shown without folder or extension.
        /// </summary>
        public string Name => Path.GetFileNameWithoutExtension(Model.FileName);

        public bool IsActive
        {
            get => isActive;
            set
            {
                isActive = value;
                RaisePropertyChanged();
            }
        }
    }
}
