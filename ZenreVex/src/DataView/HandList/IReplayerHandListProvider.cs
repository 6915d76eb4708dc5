using System.Collections.Generic;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView.HandList
{
    /// <summary>The list a hand was opened from, for stepping to the previous and next hand.</summary>
    public interface IReplayerHandListProvider
    {
        IEnumerable<HandIdViewProps> GetReplayerHandList(Hand hand);
    }
}
