namespace ZenreVex.Common
{
    /// <summary>
    /// A view model whose name can be switched into editing.
    /// </summary>
    public interface IHasEditableMode
    {
        bool IsInEditMode { get; set; }
    }
}
