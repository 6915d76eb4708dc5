using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// One condition (hand value and board masks) in a hand-strength card: a checkable list of the
    /// flags of each mask, written into the model by GetModel. A checked or cleared flag is undoable
    /// and reported up the cards, so the panel adds a blank card when its blank one gets a flag.
    /// </summary>
    public class HandStrengthCardCellViewModel : ViewModelBase<HandStrengthCardCell>, ISelectable, ISelectableEntityViewModelObserver<Enum>
    {
        private readonly UndoRedoManager _undoRedoManager;

        public HandStrengthCardCellViewModel(HandStrengthCardCell model, UndoRedoManager undoRedoManager, object parent)
            : base(model, true, parent)
        {
            _undoRedoManager = undoRedoManager;
            FlopHandValues = Flags(model.FlopHandValueMask);
            TurnHandValues = Flags(model.TurnHandValueMask);
            RiverHandValues = Flags(model.RiverHandValueMask);
            FlopBoards = Flags(model.FlopBoardMask);
            TurnBoards = Flags(model.TurnBoardMask);
            RiverBoards = Flags(model.RiverBoardMask);
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// True while the cell sets no mask.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                var cell = GetModel(new HandStrengthCardCell());
                return !cell.RequiresBoardHit && !cell.DependsOnHandValue;
            }
        }

        public List<SelectableEntityViewModel<Enum>> FlopHandValues { get; }
        public List<SelectableEntityViewModel<Enum>> TurnHandValues { get; }
        public List<SelectableEntityViewModel<Enum>> RiverHandValues { get; }
        public List<SelectableEntityViewModel<Enum>> FlopBoards { get; }
        public List<SelectableEntityViewModel<Enum>> TurnBoards { get; }
        public List<SelectableEntityViewModel<Enum>> RiverBoards { get; }

        /// <summary>
        /// One entry per flag value (the aliases of a value are left out).
        /// </summary>
        private List<SelectableEntityViewModel<Enum>> Flags(Enum mask) =>
            Enum.GetValues(mask.GetType()).Cast<Enum>().Distinct().Select(x => new SelectableEntityViewModel<Enum>(x, mask.HasFlag(x), this)).ToList();

        private static long Mask(List<SelectableEntityViewModel<Enum>> flags) =>
            flags.Where(x => x.IsSelected).Aggregate(0L, (mask, x) => mask | Convert.ToInt64(x.Entity));

        public override HandStrengthCardCell GetModel(HandStrengthCardCell model)
        {
            model.FlopHandValueMask = (HandValues)Mask(FlopHandValues);
            model.TurnHandValueMask = (HandValues)Mask(TurnHandValues);
            model.RiverHandValueMask = (HandValues)Mask(RiverHandValues);
            model.FlopBoardMask = (FlopBoard)Mask(FlopBoards);
            model.TurnBoardMask = (TurnBoard)Mask(TurnBoards);
            model.RiverBoardMask = (RiverBoard)Mask(RiverBoards);
            return model;
        }

        public void OnSelectedChanged(SelectableEntityViewModel<Enum> item)
        {
            using (new UndoTransaction(_undoRedoManager, "Condition"))
            {
                _undoRedoManager?.Push(x => x.IsSelected = !x.IsSelected, item, "");
                (Parent as HandStrengthCardViewModel)?.OnChanged(false);
            }
        }
    }
}
