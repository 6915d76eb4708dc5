/*
 * Keeps an observable list of action view models for one action row and maps it to and from the
 * ActionRow model. SetModel wraps each model action while _dummy is set, so loading adds no undo
 * entries and selects nothing, and GetModel writes the list back. Insert and remove run inside an
 * undo transaction, push their inverse onto the undo manager and publish events.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
	public partial class ActionRowViewModel : ViewModelBase<ActionRow>, ISelectable
	{
		private readonly UndoRedoManager _undoRedoManager;
		/// <summary>
		/// True only while SetModel is loading actions, which stops InsertAction from selecting
		/// each loaded action.
		/// </summary>
		private bool _dummy;

		public override void SetModel(ActionRow model)
		{
			_dummy = true;
			model.Actions.ForEach(x =>
				{
					AddAction(new ActionInFilterViewModel(x, true, this), false);
				});
			_dummy = false;
		}
		public override ActionRow GetModel(ActionRow model)
		{
			model.Actions = Actions.Select(x => x.GetModel()).ToList();
			return model;
		}
		#region Properties
		private ObservableCollection<ActionInFilterViewModel> _actions;
		public ObservableCollection<ActionInFilterViewModel> Actions
		{
			get { return _actions; }
			set
			{
				_actions = value;
				RaisePropertyChanged(nameof(Actions));
			}
		}
		private bool _isSelected;
		public bool IsSelected
		{
			get { return _isSelected; }
			set
			{
				// Events are published only on a real change, but PropertyChanged is raised even
				// when the value stays the same.
				bool changed = _isSelected != value;
				_isSelected = value;
				RaisePropertyChanged(nameof(IsSelected));
				if (changed && value)
				{
					Workflow.EventAggregator.GetEvent<ActionRowSelected>().Publish(this);
				}

				if (changed && !value)
				{
					Workflow.EventAggregator.GetEvent<ActionRowUnselected>().Publish(this);
				}
			}
		}
		private bool _isActionsEmpty;
		public bool IsActionsEmpty
		{
			// Computed from Actions on every read; the setter's field is never read, so setting it
			// only raises the change notification.
			get
			{
				return Actions.Count == 0;
			}
			set
			{
				_isActionsEmpty = value;
				RaisePropertyChanged(nameof(IsActionsEmpty));
			}
		}
		public bool IsDefault { get { return IsActionsEmpty; } }
		private bool _isFirstInList;
		public bool IsFirstInList
		{
			get { return _isFirstInList; }
			set
			{
				_isFirstInList = value;
				RaisePropertyChanged(nameof(IsFirstInList));
			}
		}
		#endregion
		#region Commands
		public RelayCommand<FilterActionTypes> AddNewActionCommand { get; set; }
		public RelayCommand<ActionInFilterViewModel> RemoveActionCommand { get; set; }
		#endregion
		public void AddAction(ActionInFilterViewModel action, bool pushUndo = true)
		{
			InsertAction(Actions.Count, action, pushUndo);
		}

		public void InsertAction(int index, ActionInFilterViewModel action, bool pushUndo = true)
		{
			using (UndoTransaction t = new UndoTransaction(_undoRedoManager, "InsertActoin"))
			{
				if (pushUndo)
				{
					// The undo step removes this same action instance again.
					_undoRedoManager.Push(new UndoRedoOperation<ActionRowViewModel>(x => x.RemoveAction(action)),
						this, "");
				}

				Actions.Insert(index, action);

				// A newly added action becomes selected, except while SetModel is loading.
				if (!_dummy && action.IsSelected == false)
				{
					action.IsSelected = true;
				}

				Workflow.EventAggregator.GetEvent<ActionAdded>().Publish(action);
			}
		}

		public void RemoveAction(ActionInFilterViewModel action)
		{
			using (UndoTransaction t = new UndoTransaction(_undoRedoManager, "RemoveActoin"))
			{
				// The index is taken before removal so that undo puts the action back at its old
				// position.
				int index = Actions.IndexOf(action);
				action.IsSelected = false;
				_undoRedoManager.Push(new UndoRedoOperation<ActionRowViewModel>(x => x.InsertAction(index, action)), this, "");
				Actions.Remove(action);
				//Selecting next action when remove one
				if (Actions.Count > index)
				{
					// For [A, B, C], removing B (index 1) leaves [A, C] and selects C; removing C
					// (index 2) leaves [A, B], so the else branch selects B.
					Actions[index].IsSelected = true;
				}
				else if (Actions.Count > 0)
				{
					Actions.Last().IsSelected = true;
				}

				Workflow.EventAggregator.GetEvent<ActionRemoved>().Publish(action);
			}
		}

		private void AddNewAction(FilterActionTypes actionType)
		{
			// Builds a new model action from the chosen type and appends it with an undo entry.
			AddAction(new ActionInFilterViewModel(
				new ActionInFilter(
					FilterActionTypesHelper.GetActionType(actionType),
					FilterActionTypesHelper.IsPlayersAction(actionType),
					null),
				true,
				this));
		}

		private void ActionWasUpdated(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// Handles a change to the collection by notifying the enclosing
			// StreetFilterOptionsViewModel, found by walking up the view model tree, and then
			// refreshing the IsActionsEmpty bindings.
			ViewModelTreeHelper.FindParent<StreetFilterOptionsViewModel>(this).OnChildRowItemsChanged(this);
			IsActionsEmpty = Actions.Count == 0;
		}
	}
}
