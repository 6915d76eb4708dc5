using System.Collections.Generic;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	/// <summary>
	/// The statistics a view shows: whose (PlayerAliasKey), in which game type, from which PSD, and,
	/// on a table, the current hand and the player in it. StatData is the one stat a stat popup is
	/// opened for.
	/// </summary>
	public class StatisticsViewData
	{
		public PlayerAliasKey PlayerAliasKey;
		public PlayerStatisticsData Psd;
		public GameTypeOption GameTypeOption;
		public GameTypeStatData GameTypeStatData;
		public StatData StatData;
		public int HandsCount;
		public Hand CurrentHand;
		public PlayerInHand PlayerInHand;
		public PlayerDynamicDisplayData PlayerDynamicDisplayData;
		public PlayerNotes PlayerNotes;
		public HashSet<int> FilterIdsWithNotes;
		public List<NoteGroup> NoteGroups;

		/// <summary>
		/// The player on the table when there is one, else the single player of the key (for an
		/// alias, the player the PSD was read for).
		/// </summary>
		public NicknameRoom Player =>
			PlayerInHand != null && CurrentHand != null ? new NicknameRoom(PlayerInHand.Nickname, CurrentHand.Room)
			: PlayerAliasKey.IsAlias && Psd != null ? Psd.Player
			: PlayerAliasKey.SinglePlayer;

		public string Nickname => Player.Nickname;

		/// <summary>
		/// Whether the player counts as a regular: as the hand marked him, else as the reg helper
		/// rates him in this game type.
		/// </summary>
		public bool IsReg =>
			PlayerInHand != null && CurrentHand?.DicNickname_IsReg != null && CurrentHand.DicNickname_IsReg.TryGetValue(PlayerInHand.Nickname, out var isReg)
				? isReg
				: RegHelperProvider.Current != null && GameTypeOption != null && (PlayerAliasKey.IsAlias
					? RegHelperProvider.Current.IsReg(PlayerAliasKey.AliasId, GameTypeOption)
					: RegHelperProvider.Current.IsReg(Player.Nickname, Player.Room, GameTypeOption));

		public StatisticsViewData Clone() => (StatisticsViewData)MemberwiseClone();

		public StatisticsViewData WithStatData(StatData statData)
		{
			StatData = statData;
			return this;
		}
	}
}
