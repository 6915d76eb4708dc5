using Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// Edits a border's colour and edge width.
    /// </summary>
    public class BorderOptionsViewModel : ViewModelBase<BorderOptions>
    {
        private string color;
        private double edgeValue;

        public BorderOptionsViewModel(BorderOptions model) : base(model)
        {
        }

        public string Color
        {
            get { return color; }
            set
            {
                color = value;
                RaisePropertyChanged(nameof(Color));
            }
        }

        public double EdgeValue
        {
            get { return edgeValue; }
            set
            {
                edgeValue = value;
                RaisePropertyChanged(nameof(EdgeValue));
            }
        }

        /// <summary>
        /// Only the two values are copied; each setter raises its own PropertyChanged, so a load
        /// sends two notifications.
        /// </summary>
        public override void SetModel(BorderOptions model)
        {
            Color = model.Color;
            EdgeValue = model.EdgeValue;
        }

        public override BorderOptions GetModel(BorderOptions model)
        {
            // Fills and returns the instance passed in, so the caller's BorderOptions changes in
            // place.
            model.Color = Color;
            model.EdgeValue = EdgeValue;
            return model;
        }
    }
}
