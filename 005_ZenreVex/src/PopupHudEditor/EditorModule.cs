using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Starts the popup/HUD editor. Of what the editor's callers fetch from Workflow
    /// (IMassCloneDialogService) and of EditorFactory's view-model registrations nothing is in the
    /// build yet; the issue that brings the editor part (src/PopupHudEditor) in completes this module.
    /// </summary>
    public class EditorModule
    {
        public void Initialize()
        {
            LogSessions.Editor.LogMessage("Editor module initialized");
        }
    }
}
