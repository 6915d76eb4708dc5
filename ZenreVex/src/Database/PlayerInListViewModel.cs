/*
 * Wraps one player's hand data, base stats and notes flag as a bindable list row, and tests that
 * row against cash or tournament filter ranges. The constructor goes through Update, which also
 * copies the player key and title out of the hand data. Only HandsData, BaseStats, HasNotes and
 * ColorMarker raise change notifications; the key and title setters do not.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;
using System;

namespace ZenreVex.Database
{
	public class PlayerInListViewModel : ObservableObject
	{
		private PlayerAliasKey _playerAliasKey;

		private string _playerTitle;

		private PlayerHandsData _handsData;

		private BaseStats _baseStats;

		private bool _hasNotes;

		private ColorMarkerViewModel _colorMarker;

		public PlayerInListViewModel(PlayerHandsData handsData, BaseStats baseStats, bool hasNotes = false)
		{
			Update(handsData, baseStats, hasNotes);
		}

		public PlayerAliasKey PlayerAliasKey
		{
			get
			{
				return _playerAliasKey;
			}
			set
			{
				_playerAliasKey = value;
			}
		}

		public string PlayerTitle
		{
			get
			{
				return _playerTitle;
			}
			set
			{
				_playerTitle = value;
			}
		}

		/// <summary>
		/// For a single player the room comes straight from the key; for an alias it is read from
		/// the PlayerAlias entity looked up by id, and it is null when no entity is found.
		/// </summary>
		public Rooms? Room
		{
			get
			{
				if (!PlayerAliasKey.IsAlias)
				{
					return PlayerAliasKey.SinglePlayer.Room;
				}
				return PlayerAliasKey.AliasId.GetEntity<PlayerAlias>()?.GetRoom();
			}
		}

		public PlayerHandsData HandsData
		{
			get
			{
				return _handsData;
			}
			set
			{
				_handsData = value;
				RaisePropertyChanged("HandsData");
			}
		}

		public BaseStats BaseStats
		{
			get
			{
				return _baseStats;
			}
			set
			{
				_baseStats = value;
				RaisePropertyChanged("BaseStats");
			}
		}

		public bool HasNotes
		{
			get
			{
				return _hasNotes;
			}
			set
			{
				_hasNotes = value;
				RaisePropertyChanged("HasNotes");
			}
		}

		public ColorMarkerViewModel ColorMarker
		{
			get
			{
				return _colorMarker;
			}
			set
			{
				_colorMarker = value;
				RaisePropertyChanged("ColorMarker");
			}
		}

		/// <summary>
		/// A null filter matches everything. All eight ranges must contain their values. A missing
		/// BaseStats or WinningsSummary counts as 0, so a row without a summary passes only if
		/// every range includes 0. HandsData itself must not be null.
		/// </summary>
		public bool HitsFilter(PlayersCashFilter filter)
		{
			if (filter == null)
			{
				return true;
			}
			if (filter.HandsRange.Contains((double)(HandsData.WinningsSummary?.CashWinData.HandsCount ?? 0), 1E-05)
				&& filter.VpipRange.Contains(BaseStats?.Vpip ?? 0.0, 1E-05)
				&& filter.PfrRange.Contains(BaseStats?.Pfr ?? 0.0, 1E-05)
				&& filter.WonRange.Contains(HandsData.WinningsSummary?.CashWinData.NetWon ?? 0.0, 1E-05)
				&& filter.WonEvRange.Contains(HandsData.WinningsSummary?.CashWinData.AllinEv ?? 0.0, 1E-05)
				&& filter.WinRateRange.Contains(HandsData.WinningsSummary?.CashWinData.WinRate ?? 0.0, 1E-05)
				&& filter.EvWinRateRange.Contains(HandsData.WinningsSummary?.CashWinData.EvWinRate ?? 0.0, 1E-05))
			{
				return filter.WonFromHeroRange.Contains(HandsData.WinningsSummary?.CashWinData.NetWonFromHero ?? 0.0, 1E-05);
			}
			return false;
		}

		/// <summary>
		/// Uses the same scheme for tournaments with six ranges; the hands count and the completed
		/// tournaments count are converted to double before their range checks.
		/// </summary>
		public bool HitsFilter(PlayersTournametnsFilter filter)
		{
			if (filter == null)
			{
				return true;
			}
			if (filter.HandsRange.Contains((double)(HandsData.WinningsSummary?.TournamentsWinData.HandsCount ?? 0), 1E-05)
				&& filter.VpipRange.Contains(BaseStats?.Vpip ?? 0.0, 1E-05)
				&& filter.PfrRange.Contains(BaseStats?.Pfr ?? 0.0, 1E-05)
				&& filter.WonRange.Contains(HandsData.WinningsSummary?.TournamentsWinData.NetWon ?? 0.0, 1E-05)
				&& filter.RoiRange.Contains(HandsData.WinningsSummary?.TournamentsWinData.Roi ?? 0.0, 1E-05))
			{
				return filter.TournamentsCountRange.Contains((double)(HandsData.WinningsSummary?.TournamentsWinData.CompletedTournamentsCount ?? 0), 1E-05);
			}
			return false;
		}

		/// <summary>
		/// Reads PlayerAliasKey and PlayerTitle from handsData, so a null handsData throws after
		/// HandsData has already been assigned and notified.
		/// </summary>
		public void Update(PlayerHandsData handsData, BaseStats baseStats, bool hasNotes)
		{
			HandsData = handsData;
			BaseStats = baseStats;
			HasNotes = hasNotes;
			PlayerAliasKey = handsData.PlayerAliasKey;
			PlayerTitle = handsData.PlayerTitle;
		}
	}
}
