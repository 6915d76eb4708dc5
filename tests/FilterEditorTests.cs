using System.Linq;
using Xunit;
using ZenreVex.Common.UndoRedo.Sujan;
using ZenreVex.FilterEditor;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
    /// <summary>
    /// Editor view models with undo. Checks go through GetModel, because that is what gets saved.
    /// </summary>
    public class FilterEditorTests
    {
        [Fact]
        public void ActionRow_AddsSelectsRemovesAndUndoes()
        {
            var manager = new UndoRedoManager();
            var street = new StreetFilterOptionsViewModel();
            var row = new ActionRowViewModel(new ActionRow(), manager, street);
            street.Rows.Add(row);

            // VillainRaise becomes a Raise that is not the player's, and PlayerCall a Call that
            // is.
            row.AddNewActionCommand.Execute(FilterActionTypes.VillainRaise);
            row.AddNewActionCommand.Execute(FilterActionTypes.PlayerCall);

            var model = row.GetModel(new ActionRow());
            Assert.Equal(new[] { ActionTypes.Raise, ActionTypes.Call }, model.Actions.Select(x => x.Type).ToArray());
            Assert.Equal(new[] { false, true }, model.Actions.Select(x => x.IsPlayersAction).ToArray());
            // The action added last is the selected one.
            Assert.True(row.Actions[1].IsSelected);
            Assert.Equal(2, street.Rows.Count); // an empty row was appended for new actions

            var first = row.Actions[0];
            row.RemoveActionCommand.Execute(first);
            Assert.True(row.Actions.Single().IsSelected); // the next action takes the selection
            manager.Undo();
            // Undo puts back the same view-model instance, not a rebuilt copy.
            Assert.Same(first, row.Actions[0]);
            Assert.Equal(2, row.Actions.Count);
        }

        private static HandStrengthCard Cell(HandValues value) =>
            new HandStrengthCard { Items = { new HandStrengthCardCell { FlopHandValueMask = value } } };

        [Fact]
        public void HandStrengthPanel_GroupsNotUngroupsAndUndoes()
        {
            var manager = new UndoRedoManager();
            var panel = new HandStrengthExpressionPanelViewModel(Cell(HandValues.LowPair), manager);
            Assert.Equal(2, panel.Cards.Count); // the loaded card and the empty one for typing
            Assert.True(panel.Cards[1].IsEmpty);
            Assert.False(manager.HasUndoOperations); // the blank card is no step of its own
            panel.AddCard(new HandStrengthCardViewModel(Cell(HandValues.NoMadeHand), manager, panel));

            panel.Cards[2].AddNot();
            Assert.True(panel.Cards.Last().IsEmpty && panel.Cards.Count == 3); // the blank card moved to the end
            panel.OnSelectionInitiated(new SelectionInitiatedArgs(panel.Cards[0], false));
            // The second selection passes true, so it adds a cell of the next card to the first
            // card instead of replacing the selection.
            panel.OnSelectionInitiated(new SelectionInitiatedArgs(panel.Cards[1].GetAllCells().First(), true));
            Assert.True(panel.AndCommand.CanExecute(null));
            panel.AndCommand.Execute(null);

            var model = panel.GetModel(null);
            Assert.Equal(3, model.Items.Count);
            var op = Assert.IsType<HandStrengthCardOperator>(model.Items[1]);
            // The result holds the two grouped parts with one AndNot between them, not And plus a
            // separate Not.
            Assert.Equal(HandStrengthOperators.AndNot, op.Operator); // And followed by Not merges
            Assert.Equal(2, panel.Cards.Count);
            Assert.True(panel.Cards.Last().IsEmpty);

            panel.Cards[0].IsSelected = true;
            // Ungroup splits the selected card into one card per cell. A single Undo reverts only
            // that step, so the model is back to three items.
            panel.UngroupCommand.Execute(null);
            Assert.Equal(2, panel.Cards.Count(x => !x.IsEmpty));
            Assert.True(panel.Cards.All(x => x.ContainsSingleCell));

            manager.Undo();
            Assert.Equal(3, panel.GetModel(null).Items.Count);
        }

        [Fact]
        public void HandStrengthPanel_AFlagCheckedOnTheBlankCardAddsAConditionAndUndoes()
        {
            var manager = new UndoRedoManager();
            var panel = new HandStrengthExpressionPanelViewModel(new HandStrengthCard(), manager);
            var cell = panel.Cards.Single().GetAllCells().Single();

            cell.FlopBoards.Single(x => x.Entity.Equals(FlopBoard.TwoCardsAreGapped)).IsSelected = true;
            cell.RiverHandValues.Single(x => x.Entity.Equals(HandValues.Set)).IsSelected = true;

            Assert.Equal(2, panel.Cards.Count); // a new blank card for the next condition
            Assert.Equal((FlopBoard)0, cell.Model.FlopBoardMask); // the filter is written only by OK (GetModel)
            var saved = Assert.IsType<HandStrengthCardCell>(panel.GetModel(null).Items.Single());
            Assert.Equal((FlopBoard.TwoCardsAreGapped, HandValues.Set), (saved.FlopBoardMask, saved.RiverHandValueMask));
            // There is one undo step for each flag selected. Undoing both leaves only the blank
            // card, and Redo brings back the first flag with its blank card.
            manager.Undo();
            manager.Undo();
            Assert.True(panel.Cards.Single().IsEmpty);
            manager.Redo();
            Assert.Equal(2, panel.Cards.Count); // one blank card again
        }
    }
}
