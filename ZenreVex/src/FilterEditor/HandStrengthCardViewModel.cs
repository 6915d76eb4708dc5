using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// A group of a hand-strength expression: cells, operators and nested cards in order. Item
    /// changes are recorded on the undo manager and reported through Modified and TreeChanged,
    /// from nested cards up to the root card.
    /// </summary>
    public class HandStrengthCardViewModel : ViewModelBase<HandStrengthCard>, ISelectable
    {
        private readonly UndoRedoManager _undoRedoManager;
        private bool _isSelected;
        private bool _isFirstItem;
        private bool _isRootCard;
        private int _treeLevel;

        /// <summary>
        /// A null model stands for a new empty card.
        /// </summary>
        public HandStrengthCardViewModel(HandStrengthCard model, UndoRedoManager undoRedoManager, object parent)
        {
            _undoRedoManager = undoRedoManager;
            Parent = parent;
            Model = model ?? new HandStrengthCard();
            SetModel(Model);
        }

        public event Action<HandStrengthCardViewModel> Modified;
        public event Action<HandStrengthCardViewModel> TreeChanged;

        public ObservableCollection<ViewModelBase> Items { get; } = new ObservableCollection<ViewModelBase>();

        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; RaisePropertyChanged(nameof(IsSelected)); }
        }

        public bool IsFirstItem
        {
            get { return _isFirstItem; }
            set { _isFirstItem = value; RaisePropertyChanged(nameof(IsFirstItem)); }
        }

        public bool IsRootCard
        {
            get { return _isRootCard; }
            set { _isRootCard = value; RaisePropertyChanged(nameof(IsRootCard)); }
        }

        public int TreeLevel
        {
            get { return _treeLevel; }
            set { _treeLevel = value; RaisePropertyChanged(nameof(TreeLevel)); }
        }

        /// <summary>
        /// True while no cell of the card sets a mask.
        /// </summary>
        public bool IsEmpty => GetAllCells().All(x => x.IsEmpty);

        /// <summary>
        /// One cell, possibly with operators (a Not) before it, and no nested card.
        /// </summary>
        public bool ContainsSingleCell => Items.OfType<HandStrengthCardCellViewModel>().Count() == 1 && !Items.OfType<HandStrengthCardViewModel>().Any();

        public override void SetModel(HandStrengthCard model)
        {
            Items.Clear();
            foreach (var item in model.Items)
            {
                Items.Add(CreateItem(item));
            }
        }

        public override HandStrengthCard GetModel(HandStrengthCard model)
        {
            model.Items = Items.Select(x => (ProtoObject)x.GetModelBase()).ToList();
            return model;
        }

        private ViewModelBase CreateItem(ProtoObject item)
        {
            if (item is HandStrengthCard card)
                return new HandStrengthCardViewModel(card, _undoRedoManager, this);
            if (item is HandStrengthCardOperator op)
                return new HandStrengthCardOperatorViewModel(op, _undoRedoManager, this);
            return new HandStrengthCardCellViewModel((HandStrengthCardCell)item, _undoRedoManager, this);
        }

        public void AddItem(ViewModelBase item) => InsertItem(Items.Count, item);

        public void InsertItem(int index, ViewModelBase item)
        {
            _undoRedoManager.Push(x => x.RemoveItem(item), this, "");
            item.Parent = this;
            Items.Insert(index, item);
            OnChanged(item is HandStrengthCardViewModel);
        }

        public void RemoveItem(ViewModelBase item)
        {
            var index = Items.IndexOf(item);
            _undoRedoManager.Push(x => x.InsertItem(index, item), this, "");
            Items.Remove(item);
            OnChanged(item is HandStrengthCardViewModel);
        }

        /// <summary>
        /// Puts a Not operator before the card's members.
        /// </summary>
        public void AddNot()
        {
            InsertItem(0, new HandStrengthCardOperatorViewModel(new HandStrengthCardOperator { Operator = HandStrengthOperators.Not }, _undoRedoManager, this));
        }

        internal void OnChanged(bool treeChanged)
        {
            for (var card = this; card != null; card = card.Parent as HandStrengthCardViewModel)
            {
                card.Modified?.Invoke(card);
                if (treeChanged)
                    card.TreeChanged?.Invoke(card);
            }
        }

        public void UnselectAllChildren()
        {
            foreach (var card in GetAllCards())
                card.IsSelected = false;
            foreach (var cell in GetAllCells())
                cell.IsSelected = false;
        }

        public IEnumerable<HandStrengthCardCellViewModel> GetAllCells()
        {
            return Items.SelectMany(x => x is HandStrengthCardViewModel card ? card.GetAllCells()
                : x is HandStrengthCardCellViewModel cell ? new[] { cell } : Enumerable.Empty<HandStrengthCardCellViewModel>());
        }

        /// <summary>
        /// The nested cards at any depth, without this one.
        /// </summary>
        public IEnumerable<HandStrengthCardViewModel> GetAllCards()
        {
            return Items.OfType<HandStrengthCardViewModel>().SelectMany(x => new[] { x }.Concat(x.GetAllCards()));
        }

        public bool ContainsChild(object item)
        {
            return Items.Contains(item) || GetAllCards().Any(x => x.Items.Contains(item));
        }

        public void UpdateChildTreeLevels()
        {
            foreach (var card in Items.OfType<HandStrengthCardViewModel>())
            {
                card.TreeLevel = TreeLevel + 1;
                card.UpdateChildTreeLevels();
            }
        }
    }
}
