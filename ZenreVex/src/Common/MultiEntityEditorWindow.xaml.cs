using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// The generic entity editor window: lists the stored entities of one type
    /// (MultiEntityEditorViewModel&lt;T&gt;) and opens the selected one in its own editor.
    /// </summary>
    public partial class MultiEntityEditorWindow : Window
    {
        public MultiEntityEditorWindow(object viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }

        public static void ShowFor<T>() where T : MultiEntity, new()
        {
            new MultiEntityEditorWindow(new MultiEntityEditorViewModel<T>()).Show();
        }
    }
}
