/*
 * Builds a row title string for a WPF multi-binding from two bound values: the item and an
 * optional custom converter. The custom converter's text is used when it accepts the item;
 * otherwise the item's own text is used.
 */
namespace ZenreVex.DataView
{
	#region Using Directives

	using System;
	using System.Globalization;
	using System.Windows.Data;

	#endregion

	public interface IReportRowTitleConverter
	{
		#region Public methods

		bool CanConvert(object value);

		string Convert(object value);

		#endregion
	}

	public class ReportRowTitleConverter : IMultiValueConverter
	{
		#region Public methods

		/// <summary>
		/// <see cref="IMultiValueConverter.Convert" />
		/// </summary>
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			IReportRowTitleConverter converter = null;

			// Indexes 0 and 1 are read without a length check, so the binding must supply at least
			// two values.
			if (values[1] is IReportRowTitleConverter)
			{
				converter = (IReportRowTitleConverter) values[1];
			}

			if (converter != null && converter.CanConvert(values[0]))
			{
				return converter.Convert(values[0]);
			}

			return values[0] == null ? string.Empty : values[0].ToString();
		}

		/// <summary>
		/// <see cref="IMultiValueConverter.ConvertBack" />
		/// </summary>
		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
