using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
	/// <summary>
	/// A node shown as one TextBlock: its Text in its FontOptions.
	/// </summary>
	public class TextBlockLogical : FrameworkElementLogical
	{
		public string Text;

		public FontOptions FontOptions = FontOptions.Default;

		public override FrameworkElement GetRootView()
		{
			return SetProperties(UpdateRootView(new TextBlock()));
		}

		public override FrameworkElement UpdateRootView(FrameworkElement rootView)
		{
			var textBlock = (TextBlock)rootView;
			// The same TextBlock can be passed in again. Every property is set on each call, so no
			// earlier state remains.
			textBlock.Inlines.Clear();
			textBlock.Text = Text;
			// A null FontOptions, or a null Foreground, falls back to the Default one.
			var font = FontOptions ?? FontOptions.Default;
			textBlock.FontSize = font.FontSize;
			textBlock.Foreground = (font.Foreground ?? FontOptions.Default.Foreground).ToBrush();
			textBlock.FontWeight = font.IsBold ? FontWeights.Bold : FontWeights.Normal;
			// Null removes any earlier underline.
			textBlock.TextDecorations = font.IsUnderlined ? TextDecorations.Underline : null;
			return textBlock;
		}
	}
}
