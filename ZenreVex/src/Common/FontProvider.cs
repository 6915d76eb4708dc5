using System.Windows;
using System.Windows.Media;

namespace ZenreVex.Common
{
	/// <summary>
	/// One Arial family and its plain typeface, created once and shared.
	/// </summary>
	public static class FontProvider
	{
		public static readonly FontFamily Arial = new FontFamily("Arial");

		public static readonly Typeface ArialTypeface =
			new Typeface(Arial, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
	}
}
