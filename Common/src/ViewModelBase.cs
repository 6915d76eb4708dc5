using Microsoft.Practices.Prism.Events;

namespace Common
{
    /// <summary>
    /// A view model of the editor tree: it knows its parent and gives its model untyped.
    /// </summary>
    public abstract class ViewModelBase : ObservableObject, IHasParent
    {
        public object Parent { get; set; }

        public IEventAggregator EventAggregator => Workflow.EventAggregator;

        /// <summary>
        /// The model built from the current state of the view model.
        /// </summary>
        public abstract object GetModelBase();
    }

    /// <summary>
    /// A bindable copy of a model: SetModel copies the model into the view model, GetModel(model)
    /// writes the view model's state back into the given model and returns it.
    /// </summary>
    public abstract class ViewModelBase<T> : ViewModelBase
    {
        protected ViewModelBase()
        {
        }

        /// <summary>
        /// Keeps the model and, when setModel is true, runs SetModel before the derived
        /// constructor's body.
        /// </summary>
        protected ViewModelBase(T model, bool setModel = true, object parent = null)
        {
            Model = model;
            Parent = parent;
            if (setModel)
            {
                SetModel(model);
            }
        }

        public T Model { get; set; }

        public virtual void SetModel(T model)
        {
            Model = model;
        }

        public virtual T GetModel(T model)
        {
            return model;
        }

        /// <summary>
        /// The kept model with the current state written into it.
        /// </summary>
        public T GetModel()
        {
            return GetModel(Model);
        }

        public override object GetModelBase()
        {
            return GetModel();
        }
    }

    public static class ViewModelBaseExtensions
    {
        /// <summary>
        /// The nearest object of type T up the Parent chain, or null.
        /// </summary>
        public static T FindParent<T>(this IHasParent viewModel) where T : class
        {
            object parent = viewModel.Parent;
            while (parent != null)
            {
                if (parent is T found)
                {
                    return found;
                }

                parent = (parent as IHasParent)?.Parent;
            }

            return null;
        }
    }
}
