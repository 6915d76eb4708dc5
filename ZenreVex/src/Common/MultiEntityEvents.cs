/*
 * Declares Prism composite presentation event types for entity save, clone, create and delete, and
 * for selection changes in an items pool, each carrying a payload to subscribers.
 */
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Common
{
    /// <summary>
    /// Only this event restricts its payload to MultiEntity types.
    /// </summary>
    public class MultiEntitySaved<T> : CompositePresentationEvent<T> where T : MultiEntity { }
    /// <summary>
    /// Subscribers receive a MultiEntityClonedEventArgs&lt;T&gt; wrapper instead of a bare T.
    /// </summary>
    public class MultiEntityCloned<T> : CompositePresentationEvent<MultiEntityClonedEventArgs<T>> { }
    public class MultiEntityCreated<T> : CompositePresentationEvent<T> { }
    public class MultiEntityDeleted<T> : CompositePresentationEvent<T> { }
    public class SelectedItemChangedInItemsPool<T> : CompositePresentationEvent<T> { }
}
