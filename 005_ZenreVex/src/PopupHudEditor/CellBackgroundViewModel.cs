using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A cell's own background colour, with the colour picker that sets it.
    /// </summary>
    public class CellBackgroundViewModel : ViewModelBase<CellBackground>
    {
        private string background;

        public CellBackgroundViewModel(CellBackground model) : base(model, false)
        {
            BackgroundPicker = new ColorPickerViewModel(model.Background);
            BackgroundPicker.SelectedColorChanged += x => Background = x;
            SetModel(model);
        }

        public ColorPickerViewModel BackgroundPicker { get; }

        public string Background
        {
            get { return background; }
            set
            {
                background = value;
                RaisePropertyChanged(nameof(Background));
            }
        }

        public override void SetModel(CellBackground model)
        {
            Background = model.Background;
            BackgroundPicker.SelectedColor = model.Background;
        }

        public override CellBackground GetModel(CellBackground model)
        {
            model.Background = Background;
            return model;
        }
    }
}
