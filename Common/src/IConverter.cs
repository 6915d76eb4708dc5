namespace Common
{
    /// <summary>
    /// Converts one object into another.
    /// </summary>
    public interface IConverter<TIn, TOut>
    {
        TOut Convert(TIn value);
    }
}
