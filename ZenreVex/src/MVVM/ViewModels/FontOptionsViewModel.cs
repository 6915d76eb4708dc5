using Common;
using ZenreVex.Common;

namespace ZenreVex.MVVM.ViewModels
{
    /// <summary>
    /// Bindable copy of FontOptions; every change raises PropertyChanged, which restyles the text
    /// controls that carry it (FontOptions.Value).
    /// </summary>
    public class FontOptionsViewModel : ViewModelBase<FontOptions>
    {
        /// <summary>
        /// Backing fields hold the bound values; GetModel copies them back to a model.
        /// </summary>
        private double fontSize;
        private string foreground;
        private bool isBold;
        private bool isUnderlined;

        public FontOptionsViewModel(FontOptions model, object parent = null) : base(model, true, parent)
        {
        }

        /// <summary>
        /// The options as the text controls take them (the attached FontOptions.Value).
        /// </summary>
        public FontOptionsViewModel Value => this;

        /// <summary>
        /// Each setter raises PropertyChanged even when the value is unchanged, so text controls
        /// restyle on every assignment.
        /// </summary>
        public double FontSize
        {
            get => fontSize;
            set
            {
                fontSize = value;
                RaisePropertyChanged();
            }
        }

        public string Foreground
        {
            get => foreground;
            set
            {
                foreground = value;
                RaisePropertyChanged();
            }
        }

        public bool IsBold
        {
            get => isBold;
            set
            {
                isBold = value;
                RaisePropertyChanged();
            }
        }

        public bool IsUnderlined
        {
            get => isUnderlined;
            set
            {
                isUnderlined = value;
                RaisePropertyChanged();
            }
        }

        public override void SetModel(FontOptions model)
        {
            // The base gets the model first; the four setters then raise one notification each.
            base.SetModel(model);
            FontSize = model.FontSize;
            Foreground = model.Foreground;
            IsBold = model.IsBold;
            IsUnderlined = model.IsUnderlined;
        }

        public override FontOptions GetModel(FontOptions model)
        {
            // Writes into the caller's instance and returns that same object; no new FontOptions
            // is made.
            model.FontSize = FontSize;
            model.Foreground = Foreground;
            model.IsBold = IsBold;
            model.IsUnderlined = IsUnderlined;
            return model;
        }
    }
}
