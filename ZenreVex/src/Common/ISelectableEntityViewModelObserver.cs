namespace ZenreVex.Common
{
    /// <summary>
    /// Told when an entity of a list is selected or deselected.
    /// </summary>
    public interface ISelectableEntityViewModelObserver<T>
    {
        void OnSelectedChanged(SelectableEntityViewModel<T> item);
    }
}
