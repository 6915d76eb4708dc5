// Stand-in for Prism 4's event aggregator (Microsoft.Practices.Prism.Events), which no package registry serves: only the members this project calls.
namespace Microsoft.Practices.Prism.Events
{
    /// <summary>
    /// Hands out one shared instance of each event type.
    /// </summary>
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }
}
