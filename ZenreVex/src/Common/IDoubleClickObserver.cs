namespace ZenreVex.Common
{
    /// <summary>
    /// Told of a double click on the element DoubleClickHelper attached it to.
    /// </summary>
    public interface IDoubleClickObserver
    {
        void OnDoubleClick();
    }
}
