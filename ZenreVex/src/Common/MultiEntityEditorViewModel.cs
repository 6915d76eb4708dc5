using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// The stored entities of one type for the entity editor window: create, clone, rename, delete,
    /// and edit the selected one in its own editor (IMultiEntityEditorService&lt;T&gt;). Each change is
    /// saved at once and published (MultiEntityCreated / Cloned / Saved / Deleted). Pack entities
    /// can't be edited, cloned or renamed.
    /// </summary>
    public class MultiEntityEditorViewModel<T> : ObservableObject where T : MultiEntity, new()
    {
        private MultiEntityViewModel<T> selected;

        public MultiEntityEditorViewModel()
        {
            // Hidden entities are never listed. The list is sorted by name only here, and entities
            // added later go to the end.
            foreach (T entity in Repository.ListObjects.Where(x => !x.IsHiddenInEditor).OrderBy(x => x.Name))
            {
                Entities.Add(new MultiEntityViewModel<T>(entity));
            }

            NewCommand = new RelayCommand(New);
            CloneCommand = new RelayCommand(Clone, IsEditable);
            RenameCommand = new RelayCommand(Rename, IsEditable);
            EditCommand = new RelayCommand(Edit, IsEditable);
            // Delete is also allowed on locked entities, unlike clone, rename and edit.
            DeleteCommand = new RelayCommand(Delete, () => Selected != null);
        }

        public string Title => typeof(T).Name;

        public ObservableCollection<MultiEntityViewModel<T>> Entities { get; } = new ObservableCollection<MultiEntityViewModel<T>>();

        public MultiEntityViewModel<T> Selected
        {
            get => selected;
            set
            {
                selected = value;
                RaisePropertyChanged(nameof(Selected));
            }
        }

        public ICommand NewCommand { get; }

        public ICommand CloneCommand { get; }

        public ICommand RenameCommand { get; }

        public ICommand EditCommand { get; }

        public ICommand DeleteCommand { get; }

        private static Repository<T> Repository => Workflow.Get<Repository<T>>();

        private bool IsEditable() => Selected != null && !Selected.Model.IsLocked;

        public void New()
        {
            // The entity is saved before it is published, so subscribers get it as stored.
            T entity = new T { Name = "New " + typeof(T).Name }.SaveEntity();
            Workflow.EventAggregator.GetEvent<MultiEntityCreated<T>>().Publish(entity);
            Add(entity);
        }

        public void Clone()
        {
            // Id 0 and IsBase false make the copy a new, non-base entity when it is saved.
            T clone = Selected.Model.CloneByProto();
            clone.Id = 0;
            clone.IsBase = false;
            clone.Name += " (copy)";
            clone.SaveEntity();
            // Selected still holds the original here. Add moves the selection to the clone only
            // after publishing.
            Workflow.EventAggregator.GetEvent<MultiEntityCloned<T>>().Publish(new MultiEntityClonedEventArgs<T>(Selected.Model, clone));
            Add(clone);
        }

        /// <summary>
        /// Writes the name typed for the selected entity into it and saves it.
        /// </summary>
        public void Rename()
        {
            Selected.GetModel().SaveEntity();
        }

        public void Edit()
        {
            // With no editor service, or when the dialog returns null, the entity is left as it
            // was.
            T saved = Workflow.Get<IMultiEntityEditorService<T>>()?.ShowEditorDialog(Selected.Model);
            if (saved != null)
            {
                Selected.SetModel(saved);
            }
        }

        public void Delete()
        {
            // Selected.Model is used before the item leaves the list. Afterwards the first entity
            // is selected, or null when none is left.
            Repository.Remove(Selected.Model);
            Workflow.EventAggregator.GetEvent<MultiEntityDeleted<T>>().Publish(Selected.Model);
            Entities.Remove(Selected);
            Selected = Entities.FirstOrDefault();
        }

        private void Add(T entity)
        {
            var viewModel = new MultiEntityViewModel<T>(entity);
            Entities.Add(viewModel);
            Selected = viewModel;
        }
    }
}
