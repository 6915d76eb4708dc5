using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// A colour range of the preflop diagram settings: the range and its colour.
    /// </summary>
    public class ColorRangeViewModel : ViewModelBase<ColorRange>
    {
        private RangeViewModel range;
        private ColorPickerViewModel colorPicker;

        public RangeViewModel Range
        {
            get => range;
            set
            {
                range = value;
                RaisePropertyChanged();
            }
        }

        public ColorPickerViewModel ColorPicker
        {
            get => colorPicker;
            set
            {
                colorPicker = value;
                RaisePropertyChanged();
            }
        }

        public override void SetModel(ColorRange model)
        {
            base.SetModel(model);
            Range = new RangeViewModel(model.Range ?? ZenreVex.Common.Range.ZeroToInf);
            ColorPicker = new ColorPickerViewModel(model.Color);
        }

        /// <summary>
        /// A new colour range; the given one is left as it was.
        /// </summary>
        public override ColorRange GetModel(ColorRange model)
        {
            return new ColorRange { Range = Range.GetModel(), Color = ColorPicker.SelectedColor };
        }
    }
}
