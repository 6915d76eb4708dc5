using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Starts the popup/HUD editor: the editor and mass-clone dialog services, and the view model
    /// that EditorFactory builds for each kind of tab item and cell content.
    /// </summary>
    public class EditorModule
    {
        /// <summary>
        /// EditorFactory.GetViewModel relies on the builders registered here, so this must run
        /// before any page or table is loaded.
        /// </summary>
        public void Initialize()
        {
            Workflow.RegisterInstance<IEditorService<Popup>>(new PopupEditorService());
            Workflow.RegisterInstance<IMassCloneDialogService>(new MassCloneDialogService());
            Workflow.RegisterInstance<IMultiEntityEditorService<Filter>>(new FilterEditor.FilterEditorService());

            // One instance serves both profile kinds, so they share its state.
            var profileEditor = new ProfileEditorService();
            Workflow.RegisterInstance<IMultiEntityEditorService<HudProfile>>(profileEditor);
            Workflow.RegisterInstance<IMultiEntityEditorService<PopupProfile>>(profileEditor);

            EditorFactory.RegisterViewModel<StatsTable>((x, mgr, parent) => new StatsTableViewModel(x, mgr, parent));
            EditorFactory.RegisterViewModel<TextCellContent>((x, mgr, parent) => new TextCellContentViewModel(x, mgr, parent, true));
            EditorFactory.RegisterViewModel<StatCellContent<Filter>>((x, mgr, parent) => new FilterCellContentViewModel(x, mgr, parent));
            EditorFactory.RegisterViewModel<StatCellContent<ExpressionStat>>((x, mgr, parent) => new ExpressionStatCellContentViewModel(x, mgr, parent));
            // The system stat view model is built without the undo manager.
            EditorFactory.RegisterViewModel<SystemStatCellContent>((x, mgr, parent) => new SystemStatCellContentViewModel(x, parent));
            // true is passed as setModel, so the base loads the badge id from the model.
            EditorFactory.RegisterViewModel<BadgeCellContent>((x, mgr, parent) => new BadgeCellContentViewModel(x, true, parent));
            EditorFactory.RegisterViewModel<HandsContainer>((x, mgr, parent) => new HandsContainerViewModel(x, mgr, parent));
            // The parent is cast with as; a parent of any other type reaches the diagram as null.
            EditorFactory.RegisterViewModel<PostflopDiagramCellContent>((x, mgr, parent) => new PostflopDiagramCellContentViewModel(x, parent as StatsTableCellViewModel, mgr, true));
            EditorFactory.RegisterViewModel<PreflopDiagramOptions>((x, mgr, parent) => new PreflopDiagramViewModel(x, mgr, parent));

            LogSessions.Editor.LogMessage("Editor module initialized");
        }
    }
}
