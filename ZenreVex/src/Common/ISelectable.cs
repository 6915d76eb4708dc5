namespace ZenreVex.Common
{
    /// <summary>
    /// A view model that can be selected in an editor.
    /// </summary>
    public interface ISelectable
    {
        bool IsSelected { get; set; }
    }
}
