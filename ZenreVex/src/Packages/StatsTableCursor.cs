/*
 * Moves a position over a StatsTable and reads the statistics stored in the cell it lands on.
 * Moves either jump straight to a cell or scan a row or column for a header title or a "99"
 * marker, and each returns the cursor itself so calls can be chained. Every move writes the single
 * Cell field, and X and Y are always read back from that cell. Table must be assigned before any
 * move, and the Retrieve methods need Cell to hold a filter or an expression stat id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.Model;
using ZenreVex.Model.Helpers;
using ZenreVex.Common;

namespace ZenreVex.Packages {
    public class StatsTableCursor {
        /// <summary>
        /// Grid that every lookup and scan runs against.
        /// </summary>
        public StatsTable Table;

        /// <summary>
        /// Current position; while it is null, X and Y both read as 0.
        /// </summary>
        public StatsTableCell Cell;

        public int X {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return Cell?.Column ?? 0;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                // Keeps the current row and swaps only the column; Cell is assigned before the
                // check, so after the throw the cursor holds no cell and X and Y read 0.
                this.Cell = Table.GetCell(value, Y);
                if (Cell == null) {
                    throw new InvalidOperationException($"Can't set cursor to an empty cell {value}; {Y}");
                }
            }
        }

        public int Y {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return Cell?.Row ?? 0;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                // Keeps the current column and swaps only the row, with the same failure behaviour
                // as the X setter.
                this.Cell = Table.GetCell(X, value);
                if (Cell == null) {
                    throw new InvalidOperationException($"Can't set cursor to a non existing cell {X}; {value}");
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatsTableCursor To(StatsTableCell cell) {
            if (cell == null) {
                throw new ArgumentNullException(nameof(cell));
            }
            this.Cell = cell;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatsTableCursor To(int x, int y) {
            this.Cell = Table.GetCell(x, y);
            if (Cell == null) {
                throw new InvalidOperationException($"Can't set cursor to a non existing cell {x}; {y}");
            }
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatsTableCursor To(string cellText, bool ignoreCase = true) {
            // Takes the first textual cell in TextCellsSorted order whose text matches under
            // CompareCellText, so when texts repeat the sort order decides the winner.
            this.Cell = this.Table.TextCellsSorted.First(x => CompareCellText(cellText, x.TextContent.Text, ignoreCase));
            if (Cell == null) {
                throw new InvalidOperationException($"Can't set cursor to a non existing cell. cellText={cellText}");
            }
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CompareCellText(string text1, string text2, bool ignoreCase = true) {
            if (text1 == null) {
                return text2 == null;
            }
            if (text2 == null) {
                return false;
            }
            if (ignoreCase) {
                // ToLower uses the current culture.
                return text1.Replace("\n", " ").Trim().ToLower() == text2.Replace("\n", " ").Trim().ToLower();
            }

            return text1.Replace("\n", " ").Trim() == text2.Replace("\n", " ").Trim();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatsTableCursor Down(int dy = 1) {
            // Goes through the Y setter, so a step onto a missing cell throws; a negative dy moves
            // the other way.
            this.Y += dy;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatsTableCursor Up(int dy = 1) {
            this.Y -= dy;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatsTableCursor Right(int dx = 1) {
            this.X += dx;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatsTableCursor Left(int dx = 1) {
            this.X -= dx;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatsTableCursor RightTo99() {
            // The scan starts one column right of the cursor. With X = 2 and ColumnCount = 10 the
            // start is 3 and the span is 6, and 3 + 6 reaches column 9, the last index.
            var res = Table.GetCellsRange(X + 1, Y, Table.ColumnCount - X - 2, 0)
                .FirstOrDefault(x => x.IsTextual && x.TextContent.Text?.Trim() == "99");
            if (res == null) {
                throw new InvalidOperationException($"99 cell not found to the right from {X}, {Y} ({Cell})");
            }
            To(res);
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatsTableCursor DownTo99() {
            // Same arithmetic as RightTo99, but down the current column: Y + 1 plus RowCount - Y -
            // 2 reaches row RowCount - 1.
            var res = Table.GetCellsRange(X, Y + 1, 0, Table.RowCount - Y - 2)
                .FirstOrDefault(x => x.IsTextual && x.TextContent.Text?.Trim() == "99");
            if (res == null) {
                throw new InvalidOperationException($"99 cell not found to the down to {X}, {Y} ({Cell})");
            }
            To(res);
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<StatsTableCell> GetCellsRange(int dx, int dy) {
            // Span is measured from the cursor's own cell, and the results are ordered with
            // StatsTableCellComparer.
            return Table.GetCellsRange(X, Y, dx, dy).OrderBy(x => x, new StatsTableCellComparer());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<StatsTableCell> GetLeftCells() {
            // Row cells from column 0 up to the cursor column, highest column first, so the
            // nearest cells to the left come first.
            return Table.GetCellsRange(0, Y, X, 0).OrderByDescending(x => x.Column);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatsTableCell GetCell(int dx, int dy) {
            // Offset lookup that leaves the cursor where it is; may return null.
            return Table.GetCell(X + dx, Y + dy);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatsTableCursor ToColumnStart() {
            To(X, 0);

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatsTableCursor ToRowStart() {
            To(0, Y);

            return this;
        }

        /// <summary>
        /// Walks up the column past empty and non-textual cells and stops on the nearest textual
        /// cell above the cursor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatsTableCursor ToLocalColumnStart() {
            StatsTableCell current = null;

            int localStart = Y - 1;
            while(localStart >= 0) {
                current = Table.GetCell(X, localStart);
                if (current == null) {
                    localStart--;
                    continue;
                }

                if (current.IsTextual) {
                    To(current);
                    return this;
                }
                localStart--;
            }

            // When no textual cell is found, the last lookup was row 0, so this ends on row 0 of
            // the column. If that cell is missing, To(null) throws ArgumentNullException.
            To(current ?? Table.GetCell(X, 0));

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatsTableCursor ToRowUp(string rowName) {
            StatsTableCell current = null;

            int y = Y - 1;
            while (y >= 0) {
                current = Table.GetCell(X, y);
                // A row qualifies only if it has a cell in the cursor column and one of its cells
                // from column 0 up to that column matches rowName, case-insensitively by default.
                // The cursor then lands in the cursor column of that row.
                if (current != null && Table.GetCellsRange(0, y, X, 0).Any(x => CompareCellText(rowName, x.TextContent?.Text))) {
                    To(current);
                    return this;
                }
                y--;
            }

            throw new InvalidOperationException($"Can't find row with title {rowName} upper then {Y}");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatsTableCursor ToRowDown(string rowName) {
            StatsTableCell current = null;

            int y = Y + 1;
            while (y < Table.RowCount) {
                current = Table.GetCell(X, y);
                // Same test as ToRowUp, scanning downward until RowCount.
                if (current != null && Table.GetCellsRange(0, y, X, 0).OrderBy(x => x, new StatsTableCellComparer()).Any(x => CompareCellText(rowName, x.TextContent?.Text))) {
                    To(current);
                    return this;
                }
                y++;
            }

            throw new InvalidOperationException($"Can't find row with title {rowName} down to {Y}");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatsTableCursor ToColumnRight(string columnName) {
            StatsTableCell current = null;
            int x = X + 1;
            while (x < Table.ColumnCount) {
                current = Table.GetCell(x, Y);
                // Column titles are searched above the cursor row, from row 0 down, and the cursor
                // lands on that column in the current row.
                if (current != null && Table.GetCellsRange(x, 0, 0, Y).OrderBy(c => c, new StatsTableCellComparer()).Any(c => CompareCellText(columnName, c.TextContent?.Text))) {
                    To(current);
                    return this;
                }
                x++;
            }

            throw new InvalidOperationException($"Can't find row with title {columnName} righter then {Cell}");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Filter RetrieveStatOrThrow() {
            // The null-conditional makes a missing cell report as "no filter" instead of a
            // NullReferenceException.
            int? contentFilterId = Cell?.ContentFilterId;
            if (!contentFilterId.HasValue) {
                throw new InvalidOperationException($"No filter in cell ({Cell}) [{Table.GetColumnName(Cell) }] [{Table.GetRowName(Cell)}]");
            }

            contentFilterId = Cell.ContentFilterId;

            // The stored integer id is resolved to a Filter through GetFilter.
            return contentFilterId.Value.GetFilter();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ExpressionStat RetrieveExpressionStatOrThrow() {
            int? contentFilterId = Cell?.ContentExpressionStatId;

            if (!contentFilterId.HasValue) {
                throw new InvalidOperationException($"No expression stat in cell ({Cell}) [{Table.GetColumnName(Cell) }] [{Table.GetRowName(Cell)}]");
            }

            contentFilterId = Cell.ContentExpressionStatId;
            
            // Resolves the id as an ExpressionStat entity through GetEntityOrThrow.
            return contentFilterId.Value.GetEntityOrThrow<ExpressionStat>();
        }
    }
}
