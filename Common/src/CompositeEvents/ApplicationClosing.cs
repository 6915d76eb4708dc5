using Microsoft.Practices.Prism.Events;

namespace Common.CompositeEvents
{
    /// <summary>
    /// Published (with null) while the application shuts down.
    /// </summary>
    public class ApplicationClosing : CompositePresentationEvent<object>
    {
    }
}
