namespace ZenreVex.Common
{
    /// <summary>
    /// Opens the editor of a stored entity as a dialog: gives back the entity as saved, or null
    /// when the user cancelled.
    /// </summary>
    public interface IMultiEntityEditorService<T> where T : MultiEntity
    {
        T ShowEditorDialog(T entity);
    }
}
