/*
 * Opens editors for a Popup model in three ways. ShowEditor shows a non-modal window bound to a
 * CustomPopupEditorViewModel. ShowEditorDialog does the same modally and returns the view model's
 * DialogResult once the window closes. CreateEditorWindow builds a window bound to an
 * EditorViewModel rooted at the popup, with display options and the notes container turned off,
 * but does not show it.
 */
namespace ZenreVex.PopupHudEditor
{
    using Common;
    using Model;
    using System.Runtime.CompilerServices;
    using System.Windows;
    
    public class PopupEditorService : IEditorService<Popup>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowEditor(Popup popup)
        {
            EditorWindow wnd = new EditorWindow();
            CustomPopupEditorViewModel vm = new CustomPopupEditorViewModel(popup);
            wnd.DataContext = vm;
            wnd.Show();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Popup ShowEditorDialog(Popup popup)
        {
            EditorWindow wnd = new EditorWindow();
            CustomPopupEditorViewModel vm = new CustomPopupEditorViewModel(popup);
            wnd.DataContext = vm;
            // ShowDialog blocks until the window closes, so DialogSuccess closing it is what lets
            // the method continue and read the result.
            vm.DialogSuccess += () => wnd.Close();
            wnd.ShowDialog();

            return vm.DialogResult;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Window CreateEditorWindow(Popup popup)
        {
            EditorViewModel editorViewModel = new EditorViewModel();
            editorViewModel.RootPopup = new PopupViewModel(popup, editorViewModel)
            {
                IsRootPopup = true
            };
            editorViewModel.AllowDisplayOptions = false;
            editorViewModel.AllowNotesContainer = false;

            // The window is returned unshown; the caller decides whether to call Show or
            // ShowDialog.
            return new EditorWindow
            {
                DataContext = editorViewModel
            };
        }
    }
}
