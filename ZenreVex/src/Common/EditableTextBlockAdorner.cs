using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace ZenreVex.Common
{
    /// <summary>
    /// A text box laid over an EditableTextBlock while it is edited; it edits the block's Text
    /// and takes the focus when shown.
    /// </summary>
    public class EditableTextBlockAdorner : Adorner
    {
        private readonly VisualCollection visuals;
        private readonly TextBox textBox;

        public event KeyEventHandler TextBoxKeyUp;

        public event RoutedEventHandler TextBoxLostFocus;

        public EditableTextBlockAdorner(EditableTextBlock adornedElement) : base(adornedElement)
        {
            // MaxLength is copied once, so later changes to the block's MaxLength are not
            // followed.
            textBox = new TextBox { MaxLength = adornedElement.MaxLength, Padding = new Thickness(0) };
            // Two-way with PropertyChanged: each keystroke is written into the block's Text at
            // once, with no separate commit.
            textBox.SetBinding(TextBox.TextProperty, new Binding(nameof(TextBlock.Text))
            {
                Source = adornedElement,
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            textBox.KeyUp += (s, e) => TextBoxKeyUp?.Invoke(s, e);
            textBox.LostFocus += (s, e) => TextBoxLostFocus?.Invoke(s, e);
            // Focus and selection wait for Loaded, since before then the box is not in the visual
            // tree and cannot take focus.
            textBox.Loaded += (s, e) =>
            {
                textBox.Focus();
                textBox.SelectAll();
            };

            // The collection makes the text box this adorner's only visual child.
            visuals = new VisualCollection(this) { textBox };
        }

        protected override int VisualChildrenCount => visuals.Count;

        protected override Visual GetVisualChild(int index)
        {
            return visuals[index];
        }

        /// <summary>
        /// The desired size is the block's rendered size, so the box covers the block exactly.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            textBox.Measure(constraint);
            return AdornedElement.RenderSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            textBox.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }
}
