using Microsoft.Practices.Prism.Events;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Published when an action row is selected.
    /// </summary>
    public class ActionRowSelected : CompositePresentationEvent<ActionRowViewModel>
    {
    }
}
