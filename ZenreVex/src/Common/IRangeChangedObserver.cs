namespace ZenreVex.Common
{
    /// <summary>
    /// Told when a range editor's range changes (the implementers' OnRangeChanged; no range
    /// editor calls it through this interface yet).
    /// </summary>
    public interface IRangeChangedObserver
    {
    }
}
