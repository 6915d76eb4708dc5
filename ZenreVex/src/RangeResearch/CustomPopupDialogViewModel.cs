using Common;
using ZenreVex.Model;
using ZenreVex.PopupHudEditor;

namespace ZenreVex.RangeResearch
{
    public class CustomPopupDialogViewModel : CustomEntityDialogViewModel<Popup>
    {
        public CustomPopupDialogViewModel(Popup entity) : base(entity)
        {
        }

        /// <summary>
        /// Popups open in the single-entity editor registered for Popup.
        /// </summary>
        protected override Popup ShowEditor(Popup entity) => Workflow.Get<IEditorService<Popup>>().ShowEditorDialog(entity);
    }
}
