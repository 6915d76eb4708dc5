using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Model.Helpers;

namespace ZenreVex.Model
{
    /// <summary>
    /// A grid of cells; a cell sits at its top-left Column/Row and may span more.
    /// </summary>
    [ProtoContract]
    public class StatsTable : ProtoObject
    {
        [ProtoMember(1)]
        public List<StatsTableCell> Cells = new List<StatsTableCell>();
        [ProtoMember(2)]
        public int ColumnCount;
        [ProtoMember(3)]
        public int RowCount;

        /// <summary>
        /// The cell whose top-left is (column, row), or null.
        /// </summary>
        public StatsTableCell GetCell(int column, int row) => Cells.FirstOrDefault(x => x.Column == column && x.Row == row);

        /// <summary>
        /// The cells whose top-left lies in columns column..column+dx and rows row..row+dy.
        /// </summary>
        public IEnumerable<StatsTableCell> GetCellsRange(int column, int row, int dx, int dy) =>
            Cells.Where(x => x.Column >= column && x.Column <= column + dx && x.Row >= row && x.Row <= row + dy);

        public IEnumerable<StatsTableCell> TextCellsSorted => Cells.Where(x => x.IsTextual).OrderBy(x => x, new StatsTableCellComparer());

        /// <summary>
        /// The text at the top of the cell's column.
        /// </summary>
        public string GetColumnName(StatsTableCell cell) => cell == null ? null : GetCell(cell.Column, 0)?.TextContent?.Text;

        /// <summary>
        /// The text at the start of the cell's row.
        /// </summary>
        public string GetRowName(StatsTableCell cell) => cell == null ? null : GetCell(0, cell.Row)?.TextContent?.Text;
    }
}
