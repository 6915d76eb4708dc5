using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// A choice of one stored entity (or none): the chosen one is the Model.
    /// </summary>
    public class SelectableMultiEntityViewModel<T> : ViewModelBase<T> where T : MultiEntity
    {
        public SelectableMultiEntityViewModel(T entity, bool setModel = true, object parent = null) : base(entity, setModel, parent)
        {
        }

        /// <summary>
        /// The chosen entity's id, 0 for none.
        /// </summary>
        public int GetId() => Model?.Id ?? 0;
    }
}
