namespace ZenreVex.Common
{
    /// <summary>
    /// Base of the settings view models: a bindable copy of a settings object; SetModel copies it
    /// in, GetModel(model) writes the edits back.
    /// </summary>
    public abstract class ConfigViewModelBase<T> : global::Common.ViewModelBase<T>
    {
        protected ConfigViewModelBase()
        {
        }

        protected ConfigViewModelBase(T model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }
    }
}
