namespace ZenreVex.Common
{
    /// <summary>
    /// The item an IDragItemSource hands to a drag (nothing in the program reads one yet).
    /// </summary>
    public class DragItemInfo
    {
    }
}
