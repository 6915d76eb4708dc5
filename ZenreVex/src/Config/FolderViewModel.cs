using Common;

namespace ZenreVex.Config
{
    /// <summary>
    /// Bindable copy of a FolderModel.
    /// </summary>
    public class FolderViewModel : ViewModelBase<FolderModel>
    {
        private string path;

        public FolderViewModel(FolderModel model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
        }

        public string Path
        {
            get { return path; }
            set { path = value; RaisePropertyChanged(nameof(Path)); }
        }

        /// <summary>
        /// Path's setter raises PropertyChanged, so bindings follow a newly set model.
        /// </summary>
        public override void SetModel(FolderModel model)
        {
            base.SetModel(model);
            Path = model.Path;
        }

        /// <summary>
        /// Writes into the given model and returns it; no new model is made.
        /// </summary>
        public override FolderModel GetModel(FolderModel model)
        {
            model.Path = Path;
            return model;
        }

        public override string ToString() => "Folder";
    }
}
