using System.Windows;
using Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Bindable bounds of an editor element (page item, resizing container). A NaN width or
    /// height means auto size.
    /// </summary>
    public class RectViewModel : ViewModelBase<Rect>
    {
        private double x;
        private double y;
        private double width;
        private double height;

        public RectViewModel(Rect model) : base(model)
        {
        }

        public double X
        {
            get { return x; }
            set
            {
                x = value;
                RaisePropertyChanged(nameof(X));
            }
        }

        public double Y
        {
            get { return y; }
            set
            {
                y = value;
                RaisePropertyChanged(nameof(Y));
            }
        }

        public double Width
        {
            get { return width; }
            set
            {
                width = value;
                RaisePropertyChanged(nameof(Width));
            }
        }

        public double Height
        {
            get { return height; }
            set
            {
                height = value;
                RaisePropertyChanged(nameof(Height));
            }
        }

        public override void SetModel(Rect model)
        {
            X = model.X;
            Y = model.Y;
            Width = model.Width;
            Height = model.Height;
        }

        /// <summary>
        /// The current bounds; the given rect is not read (Rect is a value).
        /// </summary>
        public override Rect GetModel(Rect model)
        {
            return new Rect(X, Y, Width, Height);
        }
    }
}
