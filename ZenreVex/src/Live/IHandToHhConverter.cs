using ZenreVex.ParseAndProcess;

namespace ZenreVex.Live
{
    /// <summary>
    /// Writes the text hand history of a stored hand.
    /// </summary>
    public interface IHandToHhConverter
    {
        string Convert(Hand hand);
    }
}
