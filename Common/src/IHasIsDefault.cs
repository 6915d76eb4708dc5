namespace Common
{
    /// <summary>
    /// Tells whether the object still holds its default values.
    /// </summary>
    public interface IHasIsDefault
    {
        bool IsDefault();
    }
}
