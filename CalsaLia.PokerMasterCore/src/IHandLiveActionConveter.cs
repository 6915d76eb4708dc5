using System.Collections.Generic;
using JalriVo;

namespace CalsaLia.PokerMasterCore
{
    /// <summary>
    /// Turns the messages of one hand, one by one, into live actions.
    /// </summary>
    public interface IHandLiveActionConveter<T>
    {
        IEnumerable<ILiveAction> HandleStateChange(T stateChange);

        List<T> GetProcessedMessages();
    }
}
