using System;
using System.Windows.Input;
using Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The editor opened on one popup: it edits a copy; Save gives the edited popup as
    /// DialogResult and raises DialogSuccess. Closing without saving leaves DialogResult null.
    /// </summary>
    public class CustomPopupEditorViewModel : EditorViewModel
    {
        public CustomPopupEditorViewModel(Popup popup)
        {
            RootPopup = new PopupViewModel(popup.CloneByProto(), this) { IsRootPopup = true };
            SaveCommand = new RelayCommand(Save);
        }

        public event Action DialogSuccess;

        public Popup DialogResult { get; private set; }

        public ICommand SaveCommand { get; }

        private void Save()
        {
            DialogResult = RootPopup.GetModel();
            DialogSuccess?.Invoke();
        }
    }
}
