using Microsoft.Practices.Prism.Events;

namespace Common
{
    /// <summary>
    /// Starts the base library: the event aggregator that the whole program publishes through.
    /// </summary>
    public class CommonModule
    {
        /// <summary>
        /// Uses the given aggregator; with null, the one Workflow already has (so subscriptions
        /// made before start-up stay), or a new one. Registers it in Workflow.
        /// </summary>
        public void Initialize(IEventAggregator eventAggregator = null)
        {
            eventAggregator = eventAggregator ?? Workflow.EventAggregator ?? new EventAggregator();
            Workflow.EventAggregator = eventAggregator;
            Workflow.RegisterInstance(eventAggregator);
        }
    }
}
