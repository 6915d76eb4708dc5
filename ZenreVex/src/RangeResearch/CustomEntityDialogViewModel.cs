using System;
using System.Windows.Input;
using Common;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// A report's own filter or popup: Edit opens its editor (on a new one when there is none) and
    /// keeps what the editor gives back; Remove clears it. SelectedEntityChanged follows each change.
    /// </summary>
    public abstract class CustomEntityDialogViewModel<T> : ObservableObject where T : class, new()
    {
        private T entity;

        protected CustomEntityDialogViewModel(T entity)
        {
            this.entity = entity;
            EditCommand = new RelayCommand(Edit);
            RemoveCommand = new RelayCommand(() => Entity = null, () => Entity != null);
        }

        public event Action<T> SelectedEntityChanged;

        /// <summary>
        /// The caption in the view.
        /// </summary>
        public string EntityName { get; set; }

        public T Entity
        {
            get => entity;
            set
            {
                if (entity == value)
                {
                    return;
                }

                entity = value;
                RaisePropertyChanged(nameof(Entity));
                SelectedEntityChanged?.Invoke(value);
            }
        }

        public ICommand EditCommand { get; }

        public ICommand RemoveCommand { get; }

        /// <summary>
        /// The edited entity, null when the editor was cancelled.
        /// </summary>
        protected abstract T ShowEditor(T entity);

        private void Edit()
        {
            T edited = ShowEditor(Entity ?? new T());
            if (edited != null)
            {
                // The same instance edited in place still counts as a change.
                entity = null;
                Entity = edited;
            }
        }
    }
}
