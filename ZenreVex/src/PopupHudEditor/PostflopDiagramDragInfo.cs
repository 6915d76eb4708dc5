using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A postflop diagram dragged over a stats table: the diagram, the cell under the pointer and
    /// how many columns and rows the diagram takes.
    /// </summary>
    public class PostflopDiagramDragInfo
    {
        public PostflopDiagramCellContent Diagram { get; set; }

        public int DropColumn { get; set; }

        public int DropRow { get; set; }

        public int Columns { get; set; }

        public int Rows { get; set; }
    }
}
