namespace Common
{
    /// <summary>
    /// A typed deep copy.
    /// </summary>
    public interface ICloneable<T>
    {
        T Clone();
    }
}
