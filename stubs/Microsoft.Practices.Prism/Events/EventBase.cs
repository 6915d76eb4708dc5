// Stand-in for Prism 4's event aggregator (Microsoft.Practices.Prism.Events), which no package registry serves: only the members this project calls.
namespace Microsoft.Practices.Prism.Events
{
    /// <summary>
    /// Common base of the events that an aggregator hands out.
    /// </summary>
    public abstract class EventBase
    {
    }
}
