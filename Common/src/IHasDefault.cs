namespace Common
{
    /// <summary>
    /// Gives a new object holding the default values.
    /// </summary>
    public interface IHasDefault<T>
    {
        T Default();
    }
}
