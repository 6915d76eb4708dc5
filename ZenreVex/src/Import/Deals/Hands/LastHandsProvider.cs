using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Import.Deals.Hands
{
	/// <summary>
	/// A player's last stored hands: the hands of his room whose text holds his nickname, newest
	/// first, kept when he is really one of the hand's players. An alias gives its players' hands.
	/// </summary>
	public class LastHandsProvider : ILastHandsProvider
	{
		public IEnumerable<Hand> GetLastHands(PlayerAliasKey key, int count)
		{
			var players = key.IsAlias ? key.AliasId.GetEntityOrThrow<PlayerAlias>().Players : new List<NicknameRoom> { key.SinglePlayer };
			return players.SelectMany(x => GetLastHands(x, count)).OrderByDescending(x => x.DatePlayed).Take(count).ToList();
		}

		private static List<Hand> GetLastHands(NicknameRoom player, int count)
		{
			var hands = new List<Hand>();
			string pattern = "%" + player.Nickname.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_") + "%";
			using (var connection = ConnectionProvider.Open())
				for (int offset = 0, read = count; read == count && hands.Count < count; offset += count)
				{
					read = 0;
					using (var command = connection.Command("SELECT hh_id, hh FROM handhistory WHERE room_id = @p0 AND hh LIKE @p1 " +
						"ORDER BY date_played DESC, hh_id DESC LIMIT @p2 OFFSET @p3", (short)player.Room, pattern, count, offset))
					using (var reader = command.ExecuteReader())
						while (reader.Read())
						{
							read++;
							var hand = Hand.FromDatabaseHh(reader.GetInt32(0), player.Room, reader.GetString(1));
							if (hand != null && hands.Count < count && hand.Players.Any(x => x.Nickname == player.Nickname))
								hands.Add(hand);
						}
				}

			return hands;
		}
	}
}
