using System;
using System.Collections.Generic;
using System.Windows.Input;
using Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The OK/Cancel frame of the mass-clone dialog: OK is open while the content has no error
    /// and gives the content's choices as the result.
    /// </summary>
    public class MassCloneDialogWindowViewModel : ObservableObject, IDialogViewModel<MassCloneDialogResult>
    {
        public MassCloneDialogWindowViewModel(List<int> filters, MassCloneDialogResult result)
        {
            Content = new MassCloneDialogViewModel(filters, result);
            OkCommand = new RelayCommand(Ok, () => Content.Error == null);
            CancelCommand = new RelayCommand(() => DialogCanceled?.Invoke());
        }

        public event Action DialogSuccess;

        public event Action DialogCanceled;

        public MassCloneDialogViewModel Content { get; }

        public MassCloneDialogResult DialogResult { get; private set; }

        public ICommand OkCommand { get; }

        public ICommand CancelCommand { get; }

        private void Ok()
        {
            DialogResult = Content.GetModel();
            DialogSuccess?.Invoke();
        }
    }
}
