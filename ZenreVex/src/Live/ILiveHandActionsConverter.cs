using JalriVo.LiveActions;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Live
{
    /// <summary>
    /// Builds a processed hand from the stream of live actions of one hand.
    /// </summary>
    public interface ILiveHandActionsConverter
    {
        Hand Convert(LiveHandActions liveHandActions);
    }
}
