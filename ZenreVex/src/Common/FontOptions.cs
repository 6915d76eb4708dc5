/*
 * Holds a font style (size, color name, bold, underline) that is serialized with protobuf and can
 * be compared, cloned and copied. It also provides an attached property that pushes a
 * FontOptionsViewModel onto a TextBlock or TextBox. Setting that property applies the style at
 * once and subscribes to PropertyChanged so that later view model changes restyle the same
 * control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common;
using ZenreVex.MVVM.ViewModels;
using ProtoBuf;

namespace ZenreVex.Common
{
    [Serializable]
    [ProtoContract]
    public class FontOptions : ICloneable<FontOptions>, IHasDefault<FontOptions>, IHasIsDefault, IEquatable<FontOptions>
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.RegisterAttached(
            "Value",
            typeof(FontOptionsViewModel),
            typeof(FontOptions),
            new PropertyMetadata(null, OnPropertyChanged)
        );

        #region Public static methods

        public static FontOptionsViewModel GetValue(DependencyObject obj)
        {
            return (FontOptionsViewModel) obj.GetValue(ValueProperty);
        }

        public static void SetValue(DependencyObject obj, FontOptionsViewModel value)
        {
            obj.SetValue(ValueProperty, value);
        }

        #endregion

        #region Private static methods

        /// <summary>
        /// A null or non-view-model new value is ignored, so clearing the property leaves the
        /// control's current styling in place. TextBox styling is delegated to TextBoxExtensions,
        /// and other element types are left unchanged.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var fontOptions = e.NewValue as FontOptionsViewModel;
            if(fontOptions == null)
                return;

            var textBlock = d as TextBlock;
            if(textBlock != null)
            {
                SetFontOptions(fontOptions, textBlock);
                // The lambda captures both the view model and this control, so every property
                // change on the view model restyles this control.
                fontOptions.PropertyChanged += (s, e1) => SetFontOptions(fontOptions, textBlock);
            }

            var textBox = d as TextBox;
            if (textBox == null)
                return;
            TextBoxExtensions.SetFontOptions(textBox, fontOptions);
            fontOptions.PropertyChanged += (s, e1) => TextBoxExtensions.SetFontOptions(textBox, fontOptions);


        }

        private static void SetFontOptions(FontOptionsViewModel fontOptions, TextBlock textBlock)
        {
            if (textBlock == null || fontOptions == null)
                return;
            textBlock.FontSize = fontOptions.FontSize;
            // Foreground must be a string BrushConverter accepts, such as "LightGray". A null
            // value falls back to the default color name.
            textBlock.Foreground = (Brush) new BrushConverter().ConvertFromString(fontOptions.Foreground ?? Default.Foreground);
            textBlock.FontWeight = fontOptions.IsBold ? FontWeights.Bold : FontWeights.Normal;
            // Turning underline off clears all decorations on the TextBlock, not only the
            // underline.
            if(fontOptions.IsUnderlined)
                textBlock.TextDecorations.Add(TextDecorations.Underline);
            else
                textBlock.TextDecorations.Clear();
        }

        #endregion

        #region Serializable properties

        /// <summary>
        /// IsRequired makes protobuf write FontSize even when it is zero.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public double FontSize { get; set; }

        [ProtoMember(2)]
        public string Foreground { get; set; }

        [ProtoMember(3)]
        public bool IsBold { get; set; }

        [ProtoMember(4)]
        public bool IsUnderlined { get; set; }

        /// <summary>
        /// These two fields are serialized but take no part in Clone, CopyFrom, Equals or ToString.
        /// </summary>
        [ProtoMember(5)]
        public double UnderlineOffset;

        [ProtoMember(6)]
        public double UnderlineOpacity;

        #endregion

        #region Public static properties

        /// <summary>
        /// Each access builds a new instance, so callers can change the result without altering
        /// later defaults.
        /// </summary>
        public static FontOptions Default => new FontOptions
                                             {
                                                 FontSize = 14,
                                                 Foreground = "LightGray",
                                                 IsBold = false,
                                                 IsUnderlined = false,
                                             };

        #endregion

        #region Public methods

        public FontOptions Clone()
        {
            return new FontOptions
                   {
                       FontSize = FontSize,
                       Foreground = Foreground,
                       IsBold = IsBold,
                       IsUnderlined = IsUnderlined,
                   };
        }

        FontOptions IHasDefault<FontOptions>.Default()
        {
            return Default;
        }

        public bool IsDefault()
        {
            // Because Equals tolerates small size differences, a size of 14.0000001 with
            // LightGray, not bold and not underlined still counts as default.
            return Default.Equals(this);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// FontSize is compared through IsAlmostEqual with 1e-06 rather than with ==. Foreground is
        /// compared as an exact string, so "lightgray" and "LightGray" differ even though both give
        /// the same brush.
        /// </summary>
        public bool Equals(FontOptions other)
        {
            return FontSize.IsAlmostEqual(other.FontSize, 1e-06) &&
                   Foreground == other.Foreground &&
                   IsBold == other.IsBold &&
                   IsUnderlined == other.IsUnderlined;
        }

        /// <summary>
        /// Delegating to the target's CopyFrom keeps both copy directions limited to the same four
        /// members.
        /// </summary>
        public void CopyTo(FontOptions other)
        {
            other.CopyFrom(this);
        }

        public void CopyFrom(FontOptions other)
        {
            FontSize = other.FontSize;
            Foreground = other.Foreground;
            IsBold = other.IsBold;
            IsUnderlined = other.IsUnderlined;
        }

        public override string ToString()
        {
            // Null pieces interpolate as empty. For example, size 14, LightGray, bold and
            // underlined gives "LightGray; 14; bold;underlined;".
            return $"{Foreground}; {FontSize};" +
                   $"{(IsBold ? " bold;" : null)}" +
                    $"{(IsUnderlined ? "underlined;" : null)}";
        }
        #endregion
    }
}
