using System;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// A colour being picked, as the colour text the settings keep ("LightGray", "#FF112233").
    /// </summary>
    public class ColorPickerViewModel : ObservableObject
    {
        private string selectedColor;

        public ColorPickerViewModel(string selectedColor)
        {
            this.selectedColor = selectedColor;
        }

        /// <summary>
        /// Raised with the new colour when SelectedColor changes.
        /// </summary>
        public event Action<string> SelectedColorChanged;

        public string SelectedColor
        {
            get => selectedColor;
            set
            {
                if (selectedColor == value)
                {
                    return;
                }

                selectedColor = value;
                RaisePropertyChanged();
                SelectedColorChanged?.Invoke(value);
            }
        }
    }
}
