using System;
using System.Collections.Generic;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// A choice of one stored entity (or none) among Repository&lt;T&gt;.ListObjects: Entity is the
    /// chosen one; a change raises PropertyChanged and SelectedEntityChanged. GetModel gives the chosen one.
    /// </summary>
    public class SelectableMultiEntityViewModel<T> : ViewModelBase<T> where T : MultiEntity
    {
        public SelectableMultiEntityViewModel(T entity, bool setModel = true, object parent = null) : base(entity, setModel, parent)
        {
            ClearCommand = new RelayCommand(() => Entity = null, () => Entity != null);
        }

        public event Action<T> SelectedEntityChanged;

        /// <summary>
        /// The caption of the choice in the view.
        /// </summary>
        public string EntityName { get; set; }

        public T Entity
        {
            get => Model;
            set
            {
                if (Equals(Model, value))
                {
                    return;
                }

                Model = value;
                RaisePropertyChanged(nameof(Entity));
                SelectedEntityChanged?.Invoke(value);
            }
        }

        /// <summary>
        /// The entities to choose from.
        /// </summary>
        public List<T> Entities => Workflow.Get<Repository<T>>()?.ListObjects ?? new List<T>();

        public ICommand ClearCommand { get; }

        /// <summary>
        /// The chosen entity's id, 0 for none.
        /// </summary>
        public int GetId() => Entity?.Id ?? 0;
    }
}
