using Microsoft.Practices.Prism.Events;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Published when an action is added to a row.
    /// </summary>
    public class ActionAdded : CompositePresentationEvent<ActionInFilterViewModel>
    {
    }
}
