using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// A bindable stored entity: keeps the entity as Model and edits its Name; GetModel writes the
    /// name back into the entity.
    /// </summary>
    public class MultiEntityViewModel<T> : ViewModelBase<T>, SearchDialog.ISearchableItem where T : MultiEntity
    {
        private string _name;

        public MultiEntityViewModel()
        {
        }

        public MultiEntityViewModel(T model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        public int Id => Model?.Id ?? 0;

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        public string SearchableText => Name;

        public override void SetModel(T model)
        {
            base.SetModel(model);
            _name = model?.Name;
            RaisePropertyChanged(nameof(Name));
        }

        public override T GetModel(T model)
        {
            if (model != null)
            {
                model.Name = Name;
            }

            return model;
        }
    }
}
