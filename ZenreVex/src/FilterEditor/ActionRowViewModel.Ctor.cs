using System.Collections.ObjectModel;
using Common;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    public partial class ActionRowViewModel
    {
        /// <summary>
        /// The manager and the actions are set before the model is loaded, since loading adds the
        /// actions through InsertAction.
        /// </summary>
        public ActionRowViewModel(ActionRow model, UndoRedoManager undoRedoManager, object parent)
        {
            _undoRedoManager = undoRedoManager;
            Parent = parent;
            Actions = new ObservableCollection<ActionInFilterViewModel>();
            AddNewActionCommand = new RelayCommand<FilterActionTypes>(AddNewAction);
            RemoveActionCommand = new RelayCommand<ActionInFilterViewModel>(RemoveAction);
            Model = model;
            SetModel(model);
            Actions.CollectionChanged += ActionWasUpdated;
        }

        public UndoRedoManager UndoRedoManager => _undoRedoManager;
    }
}
