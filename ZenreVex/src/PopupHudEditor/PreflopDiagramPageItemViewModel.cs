/*
 * A stat page item that wraps a preflop diagram. After each resize, it snaps the diagram to the
 * allowed size nearest the item's new width.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.DataView;

namespace ZenreVex.PopupHudEditor
{
    public class PreflopDiagramPageItemViewModel : StatPageItemViewModel
    {
        private readonly PreflopDiagramViewModel diagram;
        private readonly UndoRedoManager undoRedoManager;

        public PreflopDiagramPageItemViewModel(ZenreVex.Model.StatPageItem model, PreflopDiagramViewModel diagram, UndoRedoManager undoRedoManager, object parent) : base(model, diagram, undoRedoManager, parent)
        {
            this.diagram = diagram;
            this.undoRedoManager = undoRedoManager;
        }

        public override void Shift(DeltaSize delta)
        {
            // The base shift runs first, so Bounds.Width below already holds the new width.
            base.Shift(delta);

            ZenreVex.Model.PreflopDiagramSize size = PreflopDiagramAllowedSizes.GetNearestSize(Bounds.Width);
            // SetSize runs only when the nearest size differs, which also avoids a needless config
            // write.
            if (diagram.SizeId != size.Id)
            {
                diagram.SetSize(size);
            }
        }
    }
}
