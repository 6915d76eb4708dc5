using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatsTablePageItemViewModel
    {
        /// <summary>
        /// A page item holding a stats table: resizing it spreads over the table's cell paddings.
        /// </summary>
        public StatsTablePageItemViewModel(StatPageItem model, StatsTableViewModel statsTable, UndoRedoManager undoRedoManager, object parent)
            : base(model, statsTable, undoRedoManager, parent)
        {
            statsTableViewModel = statsTable;
            this.undoRedoManager = undoRedoManager;
        }
    }
}
