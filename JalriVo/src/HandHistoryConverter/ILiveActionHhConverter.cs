using System.Text;
using JalriVo.LiveActions;

namespace JalriVo.HandHistoryConverter
{
    /// <summary>
    /// Writes the text hand history of a live hand from its stream of live actions.
    /// </summary>
    public interface ILiveActionHhConverter
    {
        StringBuilder Convert(LiveHandActions liveHandActions);
    }
}
