/*
 * These tests drive the popup/HUD editor's view models through their commands, then check the
 * editable collections and the models that GetModel produces. Tabs, cells and drops are undone
 * either with TabsUndoCommand or with a page's UndoRedoManager. Paste is driven by what
 * ZenreVex.Common.Buffer.SetData holds. Clones made with CloneByProto stand in for saved and
 * reopened profiles. PackTable builds a fixed 3x3 table that StatsTableCursor navigates by its
 * title cells, and the last theory checks how PackageCellDataReader parses position text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.Packages;
using ZenreVex.Poker;
using ZenreVex.PopupHudEditor;

namespace CalsaLia.Tests
{
    // The popup/HUD editor's view models without a window, and the stat-pack table readers.
    public class EditorTests
    {
        /// <summary>
        /// Runs once before any test in the class, so every test starts with the proto metadata
        /// loaded and the editor module initialized.
        /// </summary>
        static EditorTests()
        {
            ModelModule.LoadProtoMetadata();
            new EditorModule().Initialize();
        }

        /// <summary>
        /// Builds a popup with one StatPage per name and passes null as the editor view model.
        /// </summary>
        private static PopupViewModel NewPopup(params string[] tabs) =>
            new PopupViewModel(new Popup(tabs.Select(x => new StatPage { Name = x })), null);

        [Fact]
        public void TabsAreAddedRemovedPastedAndPlacedWithUndo()
        {
            PopupViewModel popup = NewPopup("A", "B");

            popup.AddNewTabCommand.Execute(null);
            Assert.Equal(new[] { "A", "B", "New tab" }, popup.StatPages.Select(x => x.Name));
            // The tab just added becomes the selected one.
            Assert.Same(popup.StatPages[2], popup.SelectedStatPage);

            popup.RemoveTabCommand.Execute(popup.StatPages[0]);
            Assert.Equal(new[] { "B", "New tab" }, popup.StatPages.Select(x => x.Name));
            // With "A" removed, the selection moves to the tab now first, "B".
            Assert.Same(popup.StatPages[0], popup.SelectedStatPage);

            popup.TabsUndoCommand.Execute(null);
            Assert.Equal(new[] { "A", "B", "New tab" }, popup.StatPages.Select(x => x.Name));
            // A second undo also takes back the added tab, and redo then re-adds it, giving three
            // tabs.
            popup.TabsUndoCommand.Execute(null);
            Assert.Equal(new[] { "A", "B" }, popup.StatPages.Select(x => x.Name));
            Assert.True(popup.TabsRedoCommand.CanExecute(null));
            popup.TabsRedoCommand.Execute(null);
            Assert.Equal(3, popup.StatPages.Count);

            // the editor's placement buttons pass the placement by name
            Assert.False(popup.SwitchTabsPlacementCommand.CanExecute("TopLeft"));
            popup.SwitchTabsPlacementCommand.Execute("LeftTop");
            // Checks the view's two layout flags together with the placement written to the saved
            // model.
            Assert.Equal((true, false, PopupTabsPlacement.LeftTop), (popup.IsTabsVertical, popup.IsTabsBottom, popup.GetModel(new Popup()).TabsPlacement));

            ZenreVex.Common.Buffer.SetData(popup.StatPages[1]);
            // The copy of "B" goes in before the target tab, which gives B, A, B, New tab.
            popup.PasteCommand.Execute(popup.StatPages[0]);
            Assert.Equal(new[] { "B", "A", "B", "New tab" }, popup.StatPages.Select(x => x.Name));
            // The pasted tab is a separate instance, not the one in the buffer.
            Assert.NotSame(popup.StatPages[0], popup.StatPages[2]);
            Assert.Equal("B", popup.GetModel(new Popup()).StatPages[0].Name);
        }

        // An item keeps one identity from the editor to the saved profile (the HUD places it by it); a pasted tab's items are new.
        [Fact]
        public void PageItemsKeepTheirOwnIdentity()
        {
            PopupViewModel popup = NewPopup("A");
            // AddTable takes columns, then rows. Each item gets its own IdInPage.
            Guid[] ids = { popup.StatPages[0].AddTable(1, 1).IdInPage, popup.StatPages[0].AddTable(2, 1).IdInPage };
            // A protobuf clone of the saved model stands in for the profile on disk.
            Popup saved = popup.GetModel(new Popup()).CloneByProto();

            Assert.NotEqual(ids[0], ids[1]);
            Assert.Equal(ids, saved.GetAllStatPageItems().Select(x => x.IdInPage));
            var reopened = new PopupViewModel(saved, null);
            Assert.Equal(ids, reopened.StatPages[0].StatPageItems.Select(x => x.IdInPage));
            ZenreVex.Common.Buffer.SetData(reopened.StatPages[0]);
            // With a null target the pasted page is appended at index 1, and its items get new
            // ids.
            reopened.PasteCommand.Execute(null);
            Assert.Empty(reopened.StatPages[1].StatPageItems.Select(x => x.IdInPage).Intersect(ids));
        }

        [Fact]
        public void TableCellsAreSelectedMergedCopiedAndUndone()
        {
            // The page comes from a one-tab popup, and its UndoRedoManager records the cell edits
            // below.
            StatPageViewModel page = new PopupViewModel(new Popup(new[] { new StatPage { Name = "T" } }), null).StatPages[0];
            var table = (StatsTableViewModel)page.AddTable(3, 2).Content;
            var history = page.UndoRedoManager;
            // Finds a cell by its top-left column and row. A merged cell is found by its origin.
            StatsTableCellViewModel Cell(int c, int r) => table.Cells.Single(x => x.Column == c && x.Row == r);

            Cell(0, 0).SetTextContent("vpip");
            table.SelectCells(new[] { Cell(0, 0), Cell(1, 0) });
            Assert.Equal(2, table.SelectedCells.Count);
            // In a two-cell horizontal selection the left cell gets borders on its left, top and
            // bottom. Its right edge is inside the selection, so it gets none.
            Assert.Equal(new System.Windows.Thickness(1, 1, 0, 1), Cell(0, 0).SelectionBorderThickness);
            Assert.True(table.MergeCellsCommand.CanExecute(null));

            table.MergeCellsCommand.Execute(null);
            // A 3x2 table has 6 cells. Merging two of them into one cell spanning 2 columns leaves
            // 5.
            Assert.Equal(5, table.Cells.Count);
            Assert.Equal(2, Cell(0, 0).ColumnSpan);

            table.CopyCommand.Execute(null);
            table.SelectCells(new[] { Cell(1, 1) });
            // The copied merged cell's text goes onto the single selected cell (1,1).
            table.PasteCommand.Execute(null);
            Assert.Equal("vpip", ((TextCellContentViewModel)Cell(1, 1).Content).Text);

            // The first undo takes back the paste, the second takes back the merge, and redo
            // restores the merge in the saved model too.
            history.Undo();
            Assert.True(Cell(1, 1).IsEmpty());
            history.Undo();
            Assert.Equal(6, table.Cells.Count);
            Assert.Equal(1, Cell(0, 0).ColumnSpan);
            history.Redo();
            Assert.Equal(5, table.GetModel(new StatsTable()).Cells.Count);

            // A row three cells wide, or a merged cell with the cells under it, is a rectangle; a corner is not.
            table.SelectCells(new[] { Cell(0, 1), Cell(1, 1), Cell(2, 1) });
            Assert.True(table.MergeCellsCommand.CanExecute(null));
            table.SelectCells(new[] { Cell(0, 0), Cell(0, 1), Cell(1, 1) });
            // After the redo, (0,0) spans columns 0–1 of row 0. Adding (0,1) and (1,1) fills a 2x2
            // rectangle, while (0,0) with only (0,1) leaves an L shape.
            Assert.True(table.MergeCellsCommand.CanExecute(null));
            table.SelectCells(new[] { Cell(0, 0), Cell(0, 1) });
            Assert.False(table.MergeCellsCommand.CanExecute(null));
        }

        // A diagram dropped partly over a merged cell takes the whole block of the cells it touches.
        [Fact]
        public void ADiagramDroppedOverAMergedCellTakesItsWholeBlock()
        {
            StatPageViewModel page = new PopupViewModel(new Popup(new[] { new StatPage { Name = "T" } }), null).StatPages[0];
            var table = (StatsTableViewModel)page.AddTable(4, 3).Content;
            // Merges columns 1–2 of rows 1–2 of the 4x3 grid: 12 cells become 9.
            table.MergeCells(table.Cells.Where(x => x.Column >= 1 && x.Column <= 2 && x.Row >= 1).ToList());

            // The drop covers columns 2–3 and rows 0–1. That overlaps the merged block, so the
            // area grows to columns 1–3 and rows 0–2.
            table.Receive(new PostflopDiagramDragInfo { Diagram = new PostflopDiagramCellContent(), DropColumn = 2, DropRow = 0, Columns = 2, Rows = 2 });

            StatsTableCellViewModel diagramCell = table.Cells.Single(x => x.Content is PostflopDiagramCellContentViewModel);
            Assert.Equal((1, 0, 3, 3), (diagramCell.Column, diagramCell.Row, diagramCell.ColumnSpan, diagramCell.RowSpan));
            // The 3x3 diagram cell plus the three cells of column 0 make 4 cells.
            Assert.Equal(4, table.Cells.Count);
        }

        [Fact]
        public void AFilterDroppedOnACellBecomesItsStat()
        {
            StatPageViewModel page = NewPopup("T").StatPages[0];
            var table = (StatsTableViewModel)page.AddTable(1, 1).Content;
            StatsTableCellViewModel cell = table.Cells[0];
            var filter = new Filter { Id = 42, Name = "3bet" };
            // The drag carries a Filter. Dropping it on a cell sets the cell's stat to that
            // filter's id.
            DragInfo drag = new DragInfo().AddData(filter);

            Assert.True(DragDropCastHelper.CanDrop(cell, drag));
            DragDropCastHelper.Drop((object)cell, drag);

            Assert.Equal(42, cell.GetFilterId());
            // The page reports the filter ids used by its cells.
            Assert.Equal(new[] { 42 }, page.GetFilterIds());
            // Once the cell holds this filter, the same drag is refused.
            Assert.False(DragDropCastHelper.CanDrop(cell, drag));
            page.UndoRedoManager.Undo();
            // Undo brings the cell back to filter id 0.
            Assert.Equal(0, cell.GetFilterId());
        }

        // Resolves a binding path as WPF does: through public properties only.
        private static object Bound(object source, string path) =>
            path.Split('.').Aggregate(source, (x, name) => x?.GetType().GetProperty(name)?.GetValue(x));

        [Fact]
        public void NamesStreetsAndPanelWidthsAreBoundAfterAProtobufRoundTrip()
        {
            // After a protobuf round trip, the name and the street list must still be reachable
            // through public properties, as bindings reach them.
            var filter = new Filter { Name = "3bet", Streets = { new StreetFilterOptions { Street = Streets.Turn } } }.CloneByProto();
            Assert.Equal("3bet", Bound(filter, "Name"));
            Assert.Equal(Streets.Turn, Bound(filter.Streets[0], "Street"));
            Assert.Equal(400.0, Bound(new ConfigPopupHudEditor { FiltersTreeWidth = 400 }.CloneByProto(), "FiltersTreeWidth"));
            // With no width set, the properties panel defaults to 325.
            Assert.Equal(325.0, Bound(new ConfigPopupHudEditor(), "PropertiesPanelWidth"));
        }

        [Fact]
        public void SystemStatAndTextCellsOpenWithTheirFonts()
        {
            var table = new StatsTable { ColumnCount = 2, RowCount = 1 };
            // A system stat with font size 20, red and bold, next to a text cell with font size
            // 18, white.
            table.Cells.Add(new StatsTableCell { Content = new SystemStatCellContent { EntityId = ManualTreeHelper.SystemStatStacksize, FontOptions = new FontOptions { FontSize = 20, Foreground = "Red", IsBold = true } } });
            table.Cells.Add(new StatsTableCell { Column = 1, Content = new TextCellContent("vpip") { FontOptions = new FontOptions { FontSize = 18, Foreground = "White" } } });
            StatPageItemViewModel item = NewPopup("T").StatPages[0].CreateItem(new StatPageItem { Content = table });
            var cells = ((StatsTableViewModel)item.Content).Cells;

            // The system stat cell shows its name, not its entity id.
            Assert.Equal("Stack size", cells[0].Content.ToString());
            Assert.Equal(18.0, Bound(cells[1].Content, "FontOptions.Value.FontSize"));
            // Applying cell 0's style to cell 1 copies its color and boldness. The saved model
            // shows that the font size of 20 is copied too.
            cells[1].ApplyStyle(cells[0].GetStyle());
            Assert.Equal("Red", Bound(cells[1].Content, "FontOptions.Value.Foreground"));
            Assert.True((bool)Bound(cells[1].Content, "FontOptions.Value.IsBold"));

            var saved = item.GetModel().Content as StatsTable;
            var system = (SystemStatCellContent)saved.Cells[0].Content;
            // The system stat keeps its entity id and font size when saved back to the model.
            Assert.Equal((ManualTreeHelper.SystemStatStacksize, 20.0), (system.EntityId, system.FontOptions.FontSize));
            Assert.Equal(20.0, ((TextCellContent)saved.Cells[1].Content).FontOptions.FontSize);
        }

        // The Add... popup's items; selecting cells makes their table the focused one (postflop diagram, keys, Find filter).
        [Fact]
        public void HandsContainersDiagramsAndTheNotesIconAreAddedToAPage()
        {
            var editor = new EditorViewModel();
            StatPageViewModel page = new PopupViewModel(new Popup(new[] { new StatPage { Name = "T" } }), editor).StatPages[0];
            page.AddHandsContainerCommand.Execute(null);
            page.AddPreflopDiagramCommand.Execute(null);
            // No stats table exists on the page yet, so the postflop diagram cannot be added.
            Assert.False(page.AddPostflopDiagramCommand.CanExecute(null));
            var table = (StatsTableViewModel)page.AddTable(2, 2).Content;
            page.AddNotesIconCommand.Execute(null);
            editor.AllowNotesContainer = false;
            // Setting the editor's AllowNotesContainer to false disables adding the notes icon.
            Assert.False(page.AddNotesIconCommand.CanExecute(null));
            table.SelectCells(table.Cells.Where(x => x.Row == 1));
            // Selecting cells makes their table the page's focused table, which is where the
            // postflop diagram goes.
            Assert.Same(table, page.FocusedStatsTable);

            page.AddPostflopDiagramCommand.Execute(null);
            StatsTableCellViewModel diagramCell = table.Cells.Single(x => x.Content is PostflopDiagramCellContentViewModel);
            // The diagram takes the selected row 1: it starts at column 0 and spans both columns.
            // The 2x2 table's 4 cells become 3.
            Assert.Equal((0, 1, 2), (diagramCell.Column, diagramCell.Row, diagramCell.ColumnSpan));
            Assert.Equal(3, table.Cells.Count);
            // Items are saved in the order they were added. The notes icon is saved as a fourth
            // StatsTable.
            Assert.Equal(new[] { typeof(HandsContainer), typeof(PreflopDiagramOptions), typeof(StatsTable), typeof(StatsTable) },
                page.GetModel(new StatPage()).StatPageItems.Select(x => x.Content.GetType()));
            // The notes icon's table has a single cell holding the notes-icon system stat.
            Assert.Equal(ManualTreeHelper.SystemStatNotesIcon, ((SystemStatCellContent)((StatsTable)page.GetModel(new StatPage()).StatPageItems[3].Content).Cells.Single().Content).EntityId);
            Assert.IsType<PostflopDiagramCellContent>(((StatsTable)page.GetModel(new StatPage()).StatPageItems[2].Content).Cells.Single(x => x.Row == 1).Content);

            // Undo removes only the diagram. The table goes back to 4 cells.
            page.UndoRedoManager.Undo();
            Assert.Equal(4, table.Cells.Count);
            Assert.DoesNotContain(table.Cells, x => x.Content is PostflopDiagramCellContentViewModel);
        }

        private static StatsTable PackTable()
        {
            var table = new StatsTable { ColumnCount = 3, RowCount = 3 };
            // Indexed [row, column]. A null marks a stat cell whose EntityId is 10 * row + column,
            // for example 21 at row 2, column 1.
            string[,] texts = { { null, "BTN", "SB" }, { "Open", null, "99" }, { "3bet", null, null } };
            for (int row = 0; row < 3; row++)
            {
                for (int column = 0; column < 3; column++)
                {
                    table.Cells.Add(new StatsTableCell
                    {
                        Column = column, Row = row,
                        Content = texts[row, column] != null ? new TextCellContent(texts[row, column]) : (ProtoObject)new StatCellContent<Filter> { EntityId = 10 * row + column }
                    });
                }
            }

            return table;
        }

        [Fact]
        public void StatsTableCursorFindsStatsByTitles()
        {
            var cursor = new StatsTableCursor { Table = PackTable() };

            // "open" finds "Open" at (0,1). RightTo99 then moves along row 1 to "99" at column 2.
            cursor.To("open").RightTo99();
            Assert.Equal((2, 1), (cursor.X, cursor.Y));
            // Row of "3bet" (2) and column of "SB" (2) give the stat 22.
            cursor.To("3bet").ToColumnRight("SB");
            Assert.Equal(22, cursor.Cell.ContentFilterId);
            // From column 1, moving down to the "3bet" row (2) gives the stat 21.
            cursor.To(1, 0).ToRowDown("3bet");
            Assert.Equal(21, cursor.Cell.ContentFilterId);
            // "BTN" is a text cell, so retrieving a stat there throws.
            Assert.Throws<System.InvalidOperationException>(() => cursor.To("BTN").RetrieveStatOrThrow());
            // From (2,2) the "Open" row lies above the cursor, and the test expects this move to
            // throw.
            Assert.Throws<System.InvalidOperationException>(() => cursor.To(2, 2).ToRowDown("Open"));
        }

        [Theory]
        [InlineData("ANY", Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB)]
        [InlineData("Blinds", Positions.BB | Positions.SB)]
        [InlineData("UTG1, BTN", Positions.UTG1 | Positions.BTN)]
        [InlineData("MP1,MP", Positions.MP1 | Positions.MP)]
        [InlineData("blinds", (Positions)0)]
        public void PackageCellDataReaderReadsPositions(string text, Positions expected)
        {
            // An expected value of 0 means the text must be refused, and the out value must then
            // be 0.
            Assert.Equal(expected != 0, PackageCellDataReader.TryReadPositions(text, out Positions read));
            Assert.Equal(expected, read);
        }
    }
}
