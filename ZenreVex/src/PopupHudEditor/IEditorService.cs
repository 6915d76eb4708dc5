namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Opens the editor of a T: alongside the program, or as a dialog that gives back the edited T
    /// (null when closed without saving).
    /// </summary>
    public interface IEditorService<T>
    {
        void ShowEditor(T model);

        T ShowEditorDialog(T model);
    }
}
