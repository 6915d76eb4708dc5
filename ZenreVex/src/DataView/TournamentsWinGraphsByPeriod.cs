/*
 * Sorts a player's tournament summaries and report hands into last-month, three-month, six-month
 * and all-time groups by age, then builds a tab of win graphs for each group. The report-loaded
 * handler must fill the lists before CreateTabItems runs, since tabs are chosen from the
 * tournament counts. Each tab pairs one group's tournaments with the same group's hands in a view
 * model, which a loading control drives.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using MaterialGglDesign;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Properties;
using System.Windows.Controls;
using System.Windows;
using Common;

namespace ZenreVex.DataView
{
	public partial class TournamentsWinGraphsByPeriod : MaterialTabControl
	{
		private readonly PlayerReportData _playerReportData;
		/// <summary>
		/// The style resource is looked up only when first used; FindResource throws if no resource
		/// with that key exists.
		/// </summary>
		readonly Lazy<Style> ManualPopupStyle = new Lazy<Style>(() => (Style)Application.Current.FindResource("ManualPopupStyle"));

		List<PlayerTournamentSummary> oneMonthTourneys;
		List<PlayerTournamentSummary> threeMonthTourneys;
		List<PlayerTournamentSummary> sixMonthTourneys;
		List<PlayerTournamentSummary> allTimeTourneys;
		List<ReportHandData> oneMonthHands;
		List<ReportHandData> threeMonthHands;
		List<ReportHandData> sixMonthHands;
		List<ReportHandData> allTimeHands;
		/// <summary>
		/// Groups are cumulative: a tournament 40 days old goes into three-month, six-month and
		/// all-time, but not last-month.
		/// </summary>
		private void PlayerReportDataOnReportsLoaded(PlayerTournamentSummaries playerTournamentSummaries)
		{
			foreach (var tourney in playerTournamentSummaries.GetAllSummariesSorted())
			{
				// Age is measured against DateTime.Now for each item, so an item near a limit can
				// land on either side depending on when the loop reaches it.
				var days = (DateTime.Now - tourney.DateStart).TotalDays;
				if (days < 31)
				{
					oneMonthTourneys.Add(tourney);
				}
				if (days < 182)
				{
					sixMonthTourneys.Add(tourney);
				}
				if (days < 92)
				{
					threeMonthTourneys.Add(tourney);
				}
				allTimeTourneys.Add(tourney);
			}

			// Hands come from the stored report data rather than from the summaries passed in, and
			// use the same 31, 92 and 182 day limits.
			foreach (var hand in this._playerReportData.TourneysDatas)
			{
				double daysDouble = (DateTime.Now - hand.Date).TotalDays;

				allTimeHands.Add(hand);
				if (daysDouble < 182)
				{
					sixMonthHands.Add(hand);
				}
				if (daysDouble < 92)
				{
					threeMonthHands.Add(hand);
				}
				if(daysDouble < 31)
				{
					oneMonthHands.Add(hand);
				}
			}
		}

		void CreateTabItems()
		{
			Background = "#2c2c2c".ToBrush();
			Style = ManualPopupStyle.Value;
			MinWidth = 800;
			MinHeight = 600;
			// A tab is added only when its tournament group is non-empty, so a group with hands
			// but no tournaments gets no tab. Tabs are added from the widest period to the
			// narrowest.
			if (this.allTimeTourneys.Count > 0)
			{
				var allTimeTabItem = new TabItem { Header = Properties.Common.AllTime };
				var model = new TournamentsWinGraphViewModel(this.allTimeTourneys,this.allTimeHands, ConfigCurrencies.I.MainCurrency);
				allTimeTabItem.Content = new LoadingControl { Content = new TournamentsWinGraphView { DataContext = model }, IRequireLoad = model }.WithMargin(20, 20, 20, 20); ;
				this.Items.Add(allTimeTabItem);
			}
			if (this.sixMonthTourneys.Count > 0)
			{
				var sixMonthTabItem = new TabItem { Header = Properties.Common.SixMonths };
				var model = new TournamentsWinGraphViewModel(this.sixMonthTourneys,this.sixMonthHands, ConfigCurrencies.I.MainCurrency);
				sixMonthTabItem.Content = new LoadingControl { Content = new TournamentsWinGraphView { DataContext = model }, IRequireLoad = model }.WithMargin(20, 20, 20, 20); ;
				this.Items.Add(sixMonthTabItem);
			}
			if (this.threeMonthTourneys.Count > 0)
			{
				var threeMonthTabItem = new TabItem { Header = Properties.Common.ThreeMonths };
				var model = new TournamentsWinGraphViewModel(this.threeMonthTourneys,this.threeMonthHands, ConfigCurrencies.I.MainCurrency);
				threeMonthTabItem.Content = new LoadingControl { Content = new TournamentsWinGraphView { DataContext = model }, IRequireLoad = model}.WithMargin(20, 20, 20, 20); ;
				this.Items.Add(threeMonthTabItem);
			}
			if (this.oneMonthTourneys.Count > 0)
			{
				var tabItem = new TabItem { Header = Properties.Common.LastMonth };
				var model = new TournamentsWinGraphViewModel(this.oneMonthTourneys,this.oneMonthHands, ConfigCurrencies.I.MainCurrency);
				tabItem.Content = new LoadingControl { Content = new TournamentsWinGraphView { DataContext = model }, IRequireLoad = model }.WithMargin(20, 20, 20, 20);
				this.Items.Add(tabItem);
			}
		}
	}
}
