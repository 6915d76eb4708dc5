namespace ZenreVex.Common
{
    /// <summary>
    /// Told when a range editor's range changes.
    /// </summary>
    public interface IRangeChangedObserver
    {
        void OnRangeChanged(Range range);
    }
}
