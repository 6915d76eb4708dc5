using System;
using System.Windows.Input;
using Common;
using Microsoft.Win32;
using ZenreVex.DataView.Reports;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Saves the applied report filter to a file and opens filter files. CurrentFile is the file
    /// last opened or saved.
    /// </summary>
    public class ReportFilterFileDialogViewModel : ObservableObject
    {
        public const string FileFilter = "Report filter (*.rf)|*.rf";

        private readonly IReportFilterSaveLoad saveLoad;
        private readonly IActiveReportFilterProvider filterProvider;
        private ReportFilterFileInfo currentFile;

        public ReportFilterFileDialogViewModel(IReportFilterSaveLoad saveLoad, IActiveReportFilterProvider filterProvider)
        {
            this.saveLoad = saveLoad;
            this.filterProvider = filterProvider;
        }

        /// <summary>A file was saved (NewPath) over the one last used (PreviousPath; null the first time).</summary>
        public event Action<ReportFilterSavedAsEventArgs> FilterFileSavedAs;

        /// <summary>The file last used was read again from disk.</summary>
        public event Action<ReportFilterFileInfo> FilterFileChanged;

        public event Action<ReportFilterFileInfo> FilterFileOpened;

        public ReportFilterFileInfo CurrentFile
        {
            get => currentFile;
            private set
            {
                currentFile = value;
                RaisePropertyChanged();
            }
        }

        public ICommand SaveCommand => new RelayCommand(() =>
        {
            if (CurrentFile == null)
                SaveAsCommand.Execute(null);
            else
                SaveAs(CurrentFile.FileName);
        });

        public ICommand SaveAsCommand => new RelayCommand(() =>
        {
            var dialog = new SaveFileDialog { Filter = FileFilter, FileName = CurrentFile?.FileName ?? "" };
            if (dialog.ShowDialog() == true)
                SaveAs(dialog.FileName);
        });

        public ICommand OpenCommand => new RelayCommand(() =>
        {
            var dialog = new OpenFileDialog { Filter = FileFilter };
            if (dialog.ShowDialog() == true)
                Open(dialog.FileName);
        });

        /// <summary>Writes the applied filter (none: a filter that takes all hands) to the path.</summary>
        public void SaveAs(string path)
        {
            var info = new ReportFilterFileInfo(filterProvider.ActiveFilter?.CloneByProto() ?? new ReportFilter(), path);
            saveLoad.Save(info);
            var previousPath = CurrentFile?.FileName;
            CurrentFile = info;
            FilterFileSavedAs?.Invoke(new ReportFilterSavedAsEventArgs { ReportFilterFileInfo = info, PreviousPath = previousPath, NewPath = path });
        }

        /// <summary>
        /// Reads a filter file; the file last used is updated in place, another one is reported as opened.
        /// </summary>
        public void Open(string path)
        {
            var info = saveLoad.Load(path);
            if (info == null)
                return;

            if (CurrentFile != null && CurrentFile.FileName == path)
            {
                CurrentFile.Filter = info.Filter;
                FilterFileChanged?.Invoke(CurrentFile);
                return;
            }

            CurrentFile = info;
            FilterFileOpened?.Invoke(info);
        }
    }
}
