using Microsoft.Practices.Prism.Events;

namespace Common.CompositeEvents
{
    /// <summary>
    /// Prism event whose object payload carries no data of its own.
    /// </summary>
    public class ManualImportStarted : CompositePresentationEvent<object>
    {
    }
}
