using Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A cell's own background colour.
    /// </summary>
    public class CellBackgroundViewModel : ViewModelBase<CellBackground>
    {
        private string background;

        /// <summary>
        /// The base is told not to load the model (false), so the colour is loaded here.
        /// </summary>
        public CellBackgroundViewModel(CellBackground model) : base(model, false)
        {
            SetModel(model);
        }

        public string Background
        {
            get { return background; }
            set
            {
                background = value;
                RaisePropertyChanged(nameof(Background));
            }
        }

        /// <summary>
        /// Copies only the colour; GetModel writes it back into whatever model it is given.
        /// </summary>
        public override void SetModel(CellBackground model)
        {
            Background = model.Background;
        }

        public override CellBackground GetModel(CellBackground model)
        {
            model.Background = Background;
            return model;
        }
    }
}
