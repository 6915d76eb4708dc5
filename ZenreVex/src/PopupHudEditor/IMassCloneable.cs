using Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// An editor element that mass clone copies, re-pointing its filters through the helper.
    /// </summary>
    public interface IMassCloneable
    {
        ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper);
    }
}
