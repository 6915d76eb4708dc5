using System.Collections.Generic;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// An editor view model that holds child view models (tabs, page items, content).
    /// </summary>
    public interface IParent
    {
        IEnumerable<object> GetChildren();
    }
}
