namespace Common
{
    /// <summary>
    /// An object of a view-model tree that knows the object above it.
    /// </summary>
    public interface IHasParent
    {
        object Parent { get; }
    }
}
