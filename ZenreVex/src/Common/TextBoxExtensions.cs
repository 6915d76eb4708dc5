using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ZenreVex.MVVM.ViewModels;

namespace ZenreVex.Common
{
    public static class TextBoxExtensions
    {
        /// <summary>
        /// Applies size, colour (FontOptions' default colour when none), weight and underline.
        /// </summary>
        public static void SetFontOptions(this TextBox textBox, FontOptionsViewModel fontOptions)
        {
            // A null text box or null options changes nothing.
            if (textBox == null || fontOptions == null)
                return;
            textBox.FontSize = fontOptions.FontSize;
            // BrushConverter throws for a colour string it cannot parse.
            textBox.Foreground = (Brush)new BrushConverter().ConvertFromString(fontOptions.Foreground ?? FontOptions.Default.Foreground);
            textBox.FontWeight = fontOptions.IsBold ? FontWeights.Bold : FontWeights.Normal;
            // A false IsUnderlined clears any existing underline.
            textBox.TextDecorations = fontOptions.IsUnderlined ? TextDecorations.Underline : null;
        }
    }
}
