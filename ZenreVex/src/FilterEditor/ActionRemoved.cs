using Microsoft.Practices.Prism.Events;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Published when an action is removed from a row.
    /// </summary>
    public class ActionRemoved : CompositePresentationEvent<ActionInFilterViewModel>
    {
    }
}
