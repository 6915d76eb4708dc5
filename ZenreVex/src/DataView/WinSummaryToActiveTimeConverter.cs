/*
 * Turns a win summary's time played into an "Active" label; 26 hours 5 minutes gives 26 whole
 * hours, then 5 minutes, with localized abbreviations.
 */
using System.Globalization;
using ZenreVex.Properties;
using System;
using Common;

namespace ZenreVex.DataView
{
	public class WinSummaryToActiveTimeConverter : MarkupConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			WinGraphSummary wins = (WinGraphSummary)value;
			// TotalHours is truncated by the int cast, so whole days count as hours; the Minutes
			// component stays between 0 and 59.
			return string.Format("{0} {1}{2} {3}{4}",Properties.Common.Active, ((int)wins.TimePlayed.TotalHours), Properties.Common.HoursAbbreviation, wins.TimePlayed.Minutes, Properties.Common.MinutesAbbreviation);
		}
	}
}
