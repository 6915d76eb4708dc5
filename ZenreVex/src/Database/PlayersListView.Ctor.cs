using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ZenreVex.Database
{
	public partial class PlayersListView
	{
		public PlayersListView()
		{
			InitializeComponent();
		}

		/// <summary>The players list in its own window, its view model on the loaded players.</summary>
		public static void ShowWindow()
		{
			var window = new Window
			{
				Title = "Players",
				Width = 800,
				Height = 600,
				Content = new PlayersListView { DataContext = new PlayersListViewModel() }
			};
			window.Show();
		}
	}

	/// <summary>A players-list column read from the player's hands data (its fields can't be bound).</summary>
	public class PlayersListColumnConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var summary = (value as PlayerInListViewModel)?.HandsData?.WinningsSummary;
			if (summary == null)
				return null;
			switch (parameter as string)
			{
				case "HandsCash": return summary.CashWinData.HandsCount;
				case "HandsTournaments": return summary.TournamentsWinData.HandsCount;
				case "WonCash": return Math.Round(summary.CashWinData.NetWon, 2);
				case "WinRate": return Math.Round(summary.CashWinData.WinRate, 2);
				case "Roi": return Math.Round(summary.TournamentsWinData.Roi, 1);
				default: return null;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
	}
}
