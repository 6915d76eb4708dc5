// Stand-in for Prism 4's event aggregator (Microsoft.Practices.Prism.Events), which no package registry serves: only the members this project calls.
namespace Microsoft.Practices.Prism.Events
{
    /// <summary>
    /// Identifies one subscription; Subscribe returns a new one each time.
    /// </summary>
    public class SubscriptionToken
    {
        internal SubscriptionToken()
        {
        }
    }
}
