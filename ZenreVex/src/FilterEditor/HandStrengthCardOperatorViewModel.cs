using Common;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// An operator between the members of a hand-strength card.
    /// </summary>
    public class HandStrengthCardOperatorViewModel : ViewModelBase<HandStrengthCardOperator>
    {
        private readonly UndoRedoManager _undoRedoManager;
        private HandStrengthOperators _selectedOperator;

        public HandStrengthCardOperatorViewModel(HandStrengthCardOperator model, UndoRedoManager undoRedoManager, object parent)
            : base(model, true, parent)
        {
            _undoRedoManager = undoRedoManager;
        }

        public override void SetModel(HandStrengthCardOperator model)
        {
            _selectedOperator = model.Operator;
        }

        public override HandStrengthCardOperator GetModel(HandStrengthCardOperator model)
        {
            model.Operator = SelectedOperator;
            return model;
        }

        public HandStrengthOperators SelectedOperator
        {
            get { return _selectedOperator; }
            set
            {
                var old = _selectedOperator;
                _undoRedoManager?.Push(x => x.SelectedOperator = old, this, "");
                _selectedOperator = value;
                RaisePropertyChanged(nameof(SelectedOperator));
            }
        }
    }
}
