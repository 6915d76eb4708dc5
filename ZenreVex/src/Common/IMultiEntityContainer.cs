namespace ZenreVex.Common
{
    /// <summary>
    /// Content that shows one stored entity (filter, badge, statistic expression) by its id.
    /// </summary>
    public interface IMultiEntityContainer
    {
        int EntityId { get; }
    }

    public interface IMultiEntityContainer<T> : IMultiEntityContainer where T : MultiEntity
    {
    }
}
