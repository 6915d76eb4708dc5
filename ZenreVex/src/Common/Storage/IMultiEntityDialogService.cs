namespace ZenreVex.Common.Storage
{
    /// <summary>
    /// The dialogs that list and edit stored entities.
    /// </summary>
    public interface IMultiEntityDialogService
    {
    }
}
