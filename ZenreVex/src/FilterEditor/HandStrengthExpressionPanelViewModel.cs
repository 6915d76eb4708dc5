/*
 * Holds the filter's hand strength expression as a top-level list of card view models, each built
 * over the shared undo manager, with one trailing empty card kept as a placeholder for new input.
 * SetModel wraps an incoming HandStrengthCard as the first card, and GetModel hands back the model
 * of the first non-empty card. Structural edits go through InsertCard and RemoveCard, which each
 * push their own inverse, and GroupSelection and Ungroup wrap several of those calls in one
 * UndoTransaction. Derived state (IsDefault, MaxCardsTreeLevel, IsRootCard, IsFirstItem) is
 * recomputed by the Update methods, which the change handlers near the end call in a fixed order.
 */
#region

using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;

#endregion

namespace ZenreVex.FilterEditor
{
    public partial class HandStrengthExpressionPanelViewModel : ViewModelBase<HandStrengthCard>, ISelectionScope
    {
        /// <summary>
        /// Every card view model this class creates receives this same manager, so pushes made by
        /// the panel and by the cards go to one history.
        /// </summary>
        [UndoRedoTestIgnore]
        private readonly UndoRedoManager undoRedoManager;

        private ObservableCollection<HandStrengthCardViewModel> cards;

        /// <summary>
        /// The card that cell selection follows; RemoveCard moves it to a neighbouring card when
        /// the selected card is removed.
        /// </summary>
        private HandStrengthCardViewModel selectedCard;

        /// <summary>
        /// True when every top-level card is empty, as computed by UpdateIsDefault.
        /// </summary>
        private bool isDefault;

        /// <summary>
        /// Deepest TreeLevel over top-level and nested cards, where top-level cards count as level
        /// 1.
        /// </summary>
        private int maxCardsTreeLevel;

        private ICommand andCommand;
        private ICommand orCommand;
        private ICommand notCommand;
        private ICommand ungroupCommand;
        private RelayCommand<HandStrengthCardViewModel> removeCardCommand;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel(HandStrengthCard model)
        {
            // An empty model gets one blank cell, so that the GetAllCells().First() lookup below
            // has an element and does not throw.
            if (!model.Items.Any())
                model.Items.Add(new HandStrengthCardCell());

            // Added straight to Cards rather than through AddCard, so loading a model pushes no
            // undo entry.
            Cards.Add(new HandStrengthCardViewModel(model, undoRedoManager, this));
            // Appends the empty placeholder after the loaded card when that card has content.
            UpdateEmptyCard();

            Cards.First().GetAllCells().First().IsSelected = true;
            SelectedCard = Cards.First();
            UpdateIsDefault();
            UpdateMaxCardsTree();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override HandStrengthCard GetModel(HandStrengthCard model)
        {
            // Only the first non-empty top-level card counts, so the placeholder is skipped; when
            // every card is empty the result is null.
            return Cards.FirstOrDefault(x => !x.IsEmpty)?.GetModel();
        }

        public ObservableCollection<HandStrengthCardViewModel> Cards
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return cards; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                cards = value;
                RaisePropertyChanged(nameof(Cards));
            }
        }

        [UndoRedoTestIgnore]
        public HandStrengthCardViewModel SelectedCard
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return selectedCard; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                selectedCard = value;
                RaisePropertyChanged(nameof(SelectedCard));
            }
        }

        public bool IsDefault
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return isDefault; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isDefault = value;
                RaisePropertyChanged(nameof(IsDefault));
            }
        }
        public int MaxCardsTreeLevel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return maxCardsTreeLevel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                maxCardsTreeLevel = value;
                RaisePropertyChanged(nameof(MaxCardsTreeLevel));
            }
        }

        //---------------------------------------------------------------------

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RegisterCommands()
        {
            // And and Or are enabled only while at least two top-level cards are selected, which
            // Ctrl-click in OnSelectionInitiated makes possible.
            AndCommand = new RelayCommand(
                () => GroupSelection(HandStrengthOperators.And),
                () =>
                Cards.CountAtLeast(2, x => x.IsSelected));
            OrCommand = new RelayCommand(() => GroupSelection(HandStrengthOperators.Or), () =>
                Cards.CountAtLeast(2, x => x.IsSelected));
            // Not needs a selected card that holds content.
            NotCommand = new RelayCommand(() => SelectedCard.AddNot(), () => SelectedCard != null && !SelectedCard.IsEmpty);
            // Ungroup is offered when some selected card holds more than a single cell; its action
            // passes a snapshot list, because Ungroup changes Cards while it works.
            UngroupCommand = new RelayCommand(() => Ungroup(Cards.Where(x => x.IsSelected).ToList()),
                () => Cards.Any(x => x.IsSelected && !x.ContainsSingleCell));
            // Refuses to remove the only remaining card and the empty placeholder.
            RemoveCardCommand = new RelayCommand<HandStrengthCardViewModel>(RemoveCard,
                x =>
                Cards.Count > 1 && !x.IsEmpty);
        }

        public ICommand AndCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return andCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { andCommand = value; }
        }

        public ICommand OrCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return orCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { orCommand = value; }
        }

        public ICommand NotCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return notCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { notCommand = value; }
        }

        public ICommand UngroupCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ungroupCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { ungroupCommand = value; }
        }

        public RelayCommand<HandStrengthCardViewModel> RemoveCardCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return removeCardCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { removeCardCommand = value; }
        }

        //---------------------------------------------------------------------

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GroupSelection(HandStrengthOperators @operator)
        {
            // Empty cards are dropped even when selected, so the placeholder never becomes an
            // operand.
            var selectedCards = Cards.Where(x => x.IsSelected && !x.IsEmpty).ToList();

            if (selectedCards.Count > 0)
                using (new UndoTransaction(undoRedoManager, "GroupsSelection"))
                {
                    var newCard = new HandStrengthCardViewModel(new HandStrengthCard(), undoRedoManager, this);
                    foreach (var selectedCard in selectedCards)
                    {
                        // A single-cell card is flattened by moving its items into the new card; a
                        // card with several items is nested whole as one child.
                        if (selectedCard.ContainsSingleCell)
                        {
                            selectedCard.Items.ForEach(x => newCard.AddItem(x));
                        }
                        else
                        {
                            newCard.AddItem(selectedCard);
                        }
                        // Operators go only between operands. Example: selected A, B and C with
                        // And give A And B And C, with no operator after C.
                        if (selectedCard != selectedCards.Last())
                        {
                            newCard.AddItem(new HandStrengthCardOperatorViewModel(new HandStrengthCardOperator() { Operator = @operator }, undoRedoManager, newCard));
                        }

                        // Each source card is taken out of the top level, and its old index is
                        // recorded for undo.
                        RemoveCard(selectedCard);
                    }

                    // The grouped card goes to the top of the list, at index 0.
                    InsertCard(0, newCard);

                    ClearSelection();
                    newCard.UnselectAllChildren();
                    // Flattened items can leave two operators side by side, such as the new And
                    // followed by a Not from a flattened card, and these are merged here.
                    UniteNotCards(newCard);
                }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Ungroup(List<HandStrengthCardViewModel> cards)
        {
            using (new UndoTransaction(undoRedoManager, "Ungroup"))
            {
                // Every cell at every nesting depth of the given cards becomes its own top-level
                // card, appended at the end of Cards.
                foreach (var card in cards.SelectMany(x => x.GetAllCells()))
                {
                    var newCard = new HandStrengthCardViewModel(null, undoRedoManager, this);
                    newCard.AddItem(card);
                    AddCard(newCard);
                }

                // Source cards are removed only after the new cards exist, so the indices recorded
                // for undo refer to the enlarged list.
                cards.ForEach(RemoveCard);
            }
        }

        /// <summary>
        /// Not operator applies to next element in group
        /// This function merges each pair of neighbouring operators into a single one:
        /// an And operator followed by a Not operator becomes AndNot, an Or operator followed by a Not operator becomes OrNot
        /// </summary>
        /// <param name="card"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UniteNotCards(HandStrengthCardViewModel card)
        {
            // Starts at 1 so that each item is compared with its predecessor.
            for (var i = 1; i < card.Items.Count; i++)
            {
                var item = card.Items[i];
                var itemBefore = card.Items[i - 1];

                if (!(item is HandStrengthCardOperatorViewModel) || !(itemBefore is HandStrengthCardOperatorViewModel))
                    continue;

                var operatorGrid = item.Cast<HandStrengthCardOperatorViewModel>().SelectedOperator;
                var operatorBefore = itemBefore.Cast<HandStrengthCardOperatorViewModel>().SelectedOperator;

                // Any adjacent pair other than And–Not or Or–Not collapses to Or; for example, And
                // followed by Or becomes Or.
                var operatorUnion = HandStrengthOperators.Or;

                if (operatorGrid == HandStrengthOperators.Not && operatorBefore == HandStrengthOperators.And)
                {
                    operatorUnion = HandStrengthOperators.AndNot;
                }
                else if (operatorGrid == HandStrengthOperators.Not && operatorBefore == HandStrengthOperators.Or)
                {
                    operatorUnion = HandStrengthOperators.OrNot;
                }

                // The union is inserted in front of item, and both old operators are then removed,
                // which leaves the union at i - 1. Example: [cell, And, Not, cell] at i = 2
                // becomes [cell, AndNot, cell], and i-- makes the next pass compare the following
                // cell with AndNot.
                card.InsertItem(i, new HandStrengthCardOperatorViewModel(new HandStrengthCardOperator() { Operator = operatorUnion }, undoRedoManager, card));
                card.RemoveItem(item);
                card.RemoveItem(itemBefore);
                i--;
            }
        }

        /// <summary>
        /// Appends by inserting at Cards.Count.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddCard(HandStrengthCardViewModel card, bool toPushUndo = true) => InsertCard(Cards.Count, card, toPushUndo);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InsertCard(int index, HandStrengthCardViewModel card, bool toPushUndo = true)
        {
            // The undo entry is the inverse removal; UpdateEmptyCard passes false so that
            // placeholder housekeeping stays out of the history.
            if (toPushUndo)
                undoRedoManager.Push(x => x.RemoveCard(card), this, "");

            Cards.Insert(index, card);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveCard(HandStrengthCardViewModel card)
        {
            // The index is captured before removal, so that undo puts the card back at the same
            // position.
            var index = Cards.IndexOf(card);

            undoRedoManager.Push(x => x.InsertCard(index, card), this, "");

            Cards.Remove(card);

            // Selection passes to the card that moves into the freed index, or to the new last
            // card. Example: with three cards, removing index 1 selects the card now at index 1,
            // and removing index 2 selects index 1.
            if (SelectedCard == card)
            {
                SelectedCard = null;

                //Select next card after removing
                if (Cards.Count > index)
                {
                    Cards[index].IsSelected = true;
                    SelectedCard = Cards[index];
                }
                else
                if (Cards.Count > 0)
                {
                    Cards[Cards.Count - 1].IsSelected = true;
                    SelectedCard = Cards[Cards.Count - 1];
                }
            }

            if (SelectedCard != null)
            {
                // Whichever card ends up selected also gets its first cell selected; this throws
                // if that card has no cells.
                SelectedCard.GetAllCells().First().IsSelected = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnSelectionInitiated(SelectionInitiatedArgs args)
        {
            // A plain click clears everything, makes the clicked element's top-level card the
            // SelectedCard, and also selects the element when it is a cell.
            if (!args.IsControlPressed)
            {
                ClearSelection();
                SelectedCard = GetRootCard(args.Source);
                SelectedCard.IsSelected = true;
                if (args.Source is HandStrengthCardCellViewModel)
                    args.Source.Cast<HandStrengthCardCellViewModel>().IsSelected = true;
                args.Handled = true;
            }
            else
            {
                // A Ctrl-click clears child selections in all cards and toggles only the top-level
                // card, which builds the multi-card selection that And, Or and Ungroup act on;
                // SelectedCard stays as it was.
                foreach (var selectedParent in Cards)
                    selectedParent.UnselectAllChildren();

                var selectedCard = GetRootCard(args.Source);
                selectedCard.IsSelected = !selectedCard.IsSelected;
                args.Handled = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateEmptyCard()
        {
            // Requires at least one card, since Last() throws on an empty list.
            var last = Cards.Last();
            // The final card has content, so append a fresh one-cell placeholder. Like the
            // removals below, the append is not recorded for undo: undoing the change that
            // filled the card runs this again and removes it.
            if (!last.IsEmpty)
                AddCard(new HandStrengthCardViewModel(new HandStrengthCard() { Items = new List<ProtoObject>() { new HandStrengthCardCell() } }, undoRedoManager, this), false);
            else
                if (Cards.Count > 1 && Cards.PrevLast().IsEmpty)
                Cards.Remove(last);

            // Keeps only the final empty card and removes every other empty card anywhere in the
            // list. Example: [A, empty, B, empty] becomes [A, B, empty].
            last = Cards.LastOrDefault(x => x.IsEmpty);
            Cards.Remove(x => x != last && x.IsEmpty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearSelection()
        {
            foreach (var card in Cards)
            {
                card.IsSelected = false;
                card.UnselectAllChildren();
                SelectedCard = null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateFirstCard()
        {
            foreach (var card in Cards)
                card.IsFirstItem = false;

            // Requires a non-empty Cards, because it indexes element 0 directly.
            Cards[0].IsFirstItem = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HandStrengthCardViewModel GetRootCard(object item)
        {
            // Returns the first top-level card that is the item itself or reports containing it,
            // or null when no card matches.
            return Cards.FirstOrDefault(x => x == item || x.ContainsChild(item));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateIsDefault()
        {
            IsDefault = Cards.All(x => x.IsEmpty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<HandStrengthCardViewModel> GetAllCards()
        {
            // Union drops duplicates, so each card appears once even when it is reached both at
            // the top level and through a card's descendants.
            return Cards.Union(Cards.SelectMany(x => x.GetAllCards()));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateMaxCardsTree()
        {
            Cards.ForEach(x =>
            {
                // Top-level cards are reset to 1 before their children recompute, so levels always
                // count down from the top.
                x.TreeLevel = 1;
                x.UpdateChildTreeLevels();
            });
            // MaxOrDefault covers the case with no cards.
            MaxCardsTreeLevel = GetAllCards().MaxOrDefault(x => x.TreeLevel);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdatePrimitives()
        {
            Cards.ForEach(x =>
            {
                // Top-level cards are flagged first and all their descendants are then cleared, so
                // a card reached through GetAllCards ends up marked as not root.
                x.IsRootCard = true;

                x.GetAllCards().ForEach(y =>
                {
                    y.IsRootCard = false;
                });
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCardsModified(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            // Any change to the top-level list recomputes every derived value; UpdateFirstCard
            // requires the list to be non-empty.
            UpdatePrimitives();
            UpdateFirstCard();
            UpdateMaxCardsTree();
            UpdateIsDefault();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCardModified(HandStrengthCardViewModel card)
        {
            // Notifications from cards that are not at the top level, such as nested or removed
            // cards, are ignored.
            if (!Cards.Contains(card))
                return;

            // A content change can fill the placeholder, so placeholder maintenance runs before
            // IsDefault is recomputed.
            UpdateEmptyCard();
            UpdateIsDefault();
            UpdatePrimitives();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCardTreeChanged(HandStrengthCardViewModel card)
        {
            // A change in tree shape affects only the nesting levels and the root flags.
            UpdateMaxCardsTree();
            UpdatePrimitives();
        }
    }
}
