using System.Collections.Generic;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// The game numbers of the hands stored in handhistory, by room.
    /// </summary>
    public class GamenumbersDatabaseProvider
    {
        public Dictionary<Rooms, HashSet<long>> GetGamenumbers()
        {
            // A room without any game numbers has no entry.
            var result = new Dictionary<Rooms, HashSet<long>>();
            using (var connection = ConnectionProvider.Open())
            using (var command = connection.Command("SELECT room_id, gamenumber FROM handhistory WHERE gamenumber IS NOT NULL"))
            using (var reader = command.ExecuteReader())
                while (reader.Read())
                {
                    // room_id is read as a 16-bit value here.
                    var room = (Rooms)reader.GetInt16(0);
                    if (!result.TryGetValue(room, out var numbers))
                        result.Add(room, numbers = new HashSet<long>());
                    // A game number that appears more than once in a room is kept only once.
                    numbers.Add(reader.GetInt64(1));
                }
            return result;
        }
    }
}
