using System.Collections.Generic;
using Common;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Import.Deals.Hands
{
	/// <summary>
	/// The hands stored after the last built one (key hh_id_of_last_built_hand), read one by one
	/// from the database; hands of import number 0 were built when AutoImportWorker stored them.
	/// </summary>
	public class UnbuiltHandsProvider : IUnbuiltHandsProvider
	{
		public int UnbuiltHandsCount => DatabaseService.GetHandsCount() - DatabaseService.GetBuiltHandsCount();

		public IEnumerable<Hand> GetUnbuiltHands()
		{
			int lastBuiltId = DatabaseService.GetIntValue(DatabaseService.LastBuiltHandIdKey);
			using (var connection = ConnectionProvider.Open())
			using (var command = connection.Command("SELECT hh_id, room_id, hh FROM handhistory WHERE hh_id > @p0 AND last_import_nmb <> 0 ORDER BY hh_id", lastBuiltId))
			using (var reader = command.ExecuteReader())
				while (reader.Read())
				{
					var hand = Hand.FromDatabaseHh(reader.GetInt32(0), (Rooms)reader.GetInt16(1), reader.GetString(2));
					if (hand != null)
						yield return hand;
				}
		}
	}
}
