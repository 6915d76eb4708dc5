using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Edits the popup of a HUD or popup profile in the popup/HUD editor (IEditorService&lt;Popup&gt;)
    /// as a dialog; a saved result is put into the profile and the profile is saved.
    /// </summary>
    public class ProfileEditorService : IMultiEntityEditorService<HudProfile>, IMultiEntityEditorService<PopupProfile>
    {
        public HudProfile ShowEditorDialog(HudProfile profile)
        {
            Popup popup = Workflow.Get<IEditorService<Popup>>().ShowEditorDialog(profile.Popup);
            if (popup == null)
            {
                return null;
            }

            profile.Popup = popup;
            return profile.SaveEntity();
        }

        public PopupProfile ShowEditorDialog(PopupProfile profile)
        {
            Popup popup = Workflow.Get<IEditorService<Popup>>().ShowEditorDialog(profile.Popup);
            if (popup == null)
            {
                return null;
            }

            profile.Popup = popup;
            return profile.SaveEntity();
        }
    }
}
