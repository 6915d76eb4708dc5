using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Builds the hand being played from a message of a poker client's helper; null when the
    /// message holds no usable hand.
    /// </summary>
    public interface IDynamicHandHelper
    {
        Hand OnReceived(string msg);
    }
}
