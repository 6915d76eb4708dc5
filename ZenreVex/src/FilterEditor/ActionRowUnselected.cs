using Microsoft.Practices.Prism.Events;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Published when an action row is unselected.
    /// </summary>
    public class ActionRowUnselected : CompositePresentationEvent<ActionRowViewModel>
    {
    }
}
