/*
 * Opens the main statistics popup for a player alias, or reopens it with a different popup
 * profile. ShowMainPopup gathers the player's statistics data, notes, game type and popup profile,
 * each with fallbacks. It then makes sure the context has its event aggregators and scans the open
 * windows, either reusing a popup already showing this alias or closing unpinned ones. Only then
 * does it open a new popup. ReopenMainPopup copies an open popup's context, closes that window and
 * calls ShowMainPopup again, putting the new window where the old one was.
 */
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Common;
using ZenreVex.Hud;

namespace ZenreVex.DataView
{
	public class StatisticsPopupService
	{
		private static AliasPsdCache aliasPsdCache;

		private static TablesPsdCache tablesPsdCache;

		private static PlayerNotesProvider playerNotesProvider;

		private static IProfileForGametypeProvider profileForGametypeProvider;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShowPopupEditorPreview()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ReopenMainPopup(MainPopupViewModel mainPopupViewModel, GameTypeOption gameType, int profileId, bool isHerosStatisticsMode = false)
		{
			// The profile and mode changes below are made on the result of Clone, not on the open
			// popup's own Context.
			StatisticsViewContext statisticsViewContext = mainPopupViewModel.Context.Clone();
			statisticsViewContext.PopupProfile = MultyEntityExtensions.GetEntity<PopupProfile>(profileId);
			statisticsViewContext.IsHerosStatisticsMode = isHerosStatisticsMode;
			// window2 is used without a null check, so a main popup for this alias must already be
			// open.
			Window window2 = AppWindowsHelper.FindWindow((Window x) => PopupHelper.GetIsMainPopup(x) && PopupHelper.GetPlayerAliasKey(x).Equals(mainPopupViewModel.Data.PlayerAliasKey));
			// The position is read before Close so the new window can be placed in the same spot.
			Point point = new Point(window2.Left, window2.Top);
			window2.Close();
			// Passing null for the hand and statistics data makes ShowMainPopup look up the
			// statistics itself.
			Window window = StatisticsPopupService.ShowMainPopup(mainPopupViewModel.PlayerAliasKey, gameType, statisticsViewContext, null, null, false);
			if (window == null)
			{
				return;
			}
			// A window at (0,0) equals default(Point) and counts as having no position, so the new
			// window keeps its own placement.
			if (point.Equals(default(Point)))
			{
				return;
			}
			window.Left = point.X;
			window.Top = point.Y;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Window ShowMainPopup(string nickname, Rooms room, GameTypeOption gameType, StatisticsViewContext context, Hand currentHand = null, PlayerStatisticsData psd = null, bool closeOtherPopupOnPlayer = false)
		{
			// Turns the nickname and room into an alias key and hands off to the overload below.
			return StatisticsPopupService.ShowMainPopup(nickname.ToPlayerAliasKey(room), gameType, context, currentHand, psd, closeOtherPopupOnPlayer);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Window ShowMainPopup(PlayerAliasKey playerAliasKey, GameTypeOption gameType, StatisticsViewContext context, Hand currentHand = null, PlayerStatisticsData psd = null, bool closeOtherPopupOnPlayer = false)
		{
			// A default alias key shows a dialog and opens no window.
			if (playerAliasKey.IsDefault<PlayerAliasKey>())
			{
				Workflow.Get<IMessageDialogService>().ShowOkDialog("Undefined player");
				return null;
			}
			if (psd == null)
			{
				if (context.IsTableStatsMode)
				{
					// In table stats mode, TablePsd is used if set. Otherwise an empty record for
					// the single player is built. The method throws only when both are missing.
					if (context.TablePsd == null && playerAliasKey.SinglePlayer.IsDefault<NicknameRoom>())
					{
						throw new InvalidOperationException("Undefined player for showing stats for alias in table stats mode");
					}
					psd = context.TablePsd ?? new PlayerStatisticsData
					{
						Player = playerAliasKey.SinglePlayer
					};
				}
				else
				{
					psd = PsdCacheHelper.GetPsd(playerAliasKey);
				}
			}
			PlayerNotes notes = PlayerAliasNotesProvider.GetNotes(playerAliasKey);
			// Game type fallback order: the explicit argument, then the game type matching the
			// player's major game type id, then the first configured one, then a new default.
			GameTypeOption gameTypeOption = gameType ?? ConfigGameTypes.I.FindGameType(psd.GetMajorGameTypeId()) ?? ConfigGameTypes.I.FirstGameType ?? new GameTypeOption();
			context.IsMainPopup = true;
			context.IsAssignedPopup = false;
			context.IsStatsPopup = false;
			if (context.PopupProfile == null)
			{
				context.PopupProfile = gameTypeOption.PopupProfile;
			}
			if (context.PopupProfile == null)
			{
				LogSessions.Main.LogWarning("StatosticsPopupService.ShowMainPopup: No PopupProfile for gametype = " + gameTypeOption);
				// If the repository has no profiles, null is returned and no popup opens.
				context.PopupProfile = Workflow.Get<Repository<PopupProfile>>().ListObjects.FirstOrDefault<PopupProfile>();
				if (context.PopupProfile == null)
				{
					return null;
				}
			}
			// Aggregators are created only when missing, so a context that already has them keeps
			// the same instances.
			context.FilterStatDataEventAggregator = (context.FilterStatDataEventAggregator ?? new FiltersDataChangedEventAggregator());
			context.DisplayDataEventAggregator = (context.DisplayDataEventAggregator ?? new DisplayDataChangedEventAggregator());
			context.BadgeActivatedEventAggregator = (context.BadgeActivatedEventAggregator ?? new PlayerBadgeActivatedEventAggregator());
			context.BadgeDeactivatedEventAggregator = (context.BadgeDeactivatedEventAggregator ?? new PlayerBadgeDeactivatedEventAggregator());
			context.ExpressionEventAggregator = (context.ExpressionEventAggregator ?? new ExpressionStatChangedEventAggregator());
			// Main popups for other aliases are closed unless pinned. With closeOtherPopupOnPlayer
			// true, this alias's popup is closed as well. Otherwise the first popup matching this
			// alias is activated and returned, and later windows are not checked.
			foreach (Window window in Application.Current.Windows)
			{
				if (!PopupHelper.GetIsMainPopup(window))
				{
					continue;
				}
				PlayerAliasKey windowAliasKey = PopupHelper.GetPlayerAliasKey(window);
				if (!windowAliasKey.Equals(playerAliasKey) || closeOtherPopupOnPlayer)
				{
					PinableWindowHelper.CloseIfNotPinned(window);
					continue;
				}
				window.Activate();
				return window;
			}
			return ManualPopupHelper.OpenMainPopup(new StatisticsViewData
			{
				CurrentHand = currentHand,
				GameTypeOption = gameTypeOption,
				Psd = psd,
				PlayerAliasKey = playerAliasKey,
				HandsCount = (context.IsHerosStatisticsMode ? psd.GetHerosHandsCount(gameTypeOption.Id, context.HeroId) : psd.GetHandsCount(gameTypeOption.Id)),
				GameTypeStatData = (context.IsHerosStatisticsMode ? psd.GetHerosGameTypeDataFull(gameTypeOption.Id, context.HeroId) : psd.GetGameTypeDataFull(gameTypeOption.Id)),
				PlayerNotes = notes,
				FilterIdsWithNotes = notes.GetFilterIdsWithNotes()
			}, context, context.PopupProfile, 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatisticsPopupService()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static StatisticsPopupService()
		{
			// These services are fetched from Workflow once, when the class is first used.
			StatisticsPopupService.aliasPsdCache = Workflow.Get<AliasPsdCache>();
			StatisticsPopupService.tablesPsdCache = Workflow.Get<TablesPsdCache>();
			StatisticsPopupService.playerNotesProvider = Workflow.Get<PlayerNotesProvider>();
			StatisticsPopupService.profileForGametypeProvider = Workflow.Get<IProfileForGametypeProvider>();
		}
	}
}
