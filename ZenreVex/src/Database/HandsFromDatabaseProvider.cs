using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Hands read back from handhistory by id, parsed and processed (IdInDatabase set); a hand
    /// that doesn't parse is left out.
    /// </summary>
    public static class HandsFromDatabaseProvider
    {
        /// <summary>
        /// Null when there is no such hand or it doesn't parse.
        /// </summary>
        public static Hand GetHand(int id)
        {
            return ToHandsFromDatabase(new[] { id }).FirstOrDefault();
        }

        /// <summary>
        /// The hands in the order of the ids. loadInlineStats / loadNotes also read the players'
        /// statistics / notes into their caches, for the hand views that show them.
        /// </summary>
        public static IEnumerable<Hand> ToHandsFromDatabase(IEnumerable<int> ids, bool loadInlineStats = false, bool loadNotes = false)
        {
            var idList = ids.ToList();
            var hands = new Dictionary<int, Hand>();
            using (var connection = ConnectionProvider.Open())
            using (var command = connection.Command("SELECT hh_id, room_id, hh FROM handhistory WHERE hh_id = ANY(@p0)", idList.ToArray()))
            using (var reader = command.ExecuteReader())
                while (reader.Read())
                {
                    var hand = Hand.FromDatabaseHh(reader.GetInt32(0), (Rooms)reader.GetInt16(1), reader.GetString(2));
                    if (hand != null)
                        hands[hand.IdInDatabase] = hand;
                }
            var psdCache = loadInlineStats ? Workflow.Get<PsdCache>() : null;
            var notesProvider = loadNotes ? Workflow.Get<PlayerNotesProvider>() : null;
            foreach (var hand in hands.Values)
                foreach (var player in hand.Players)
                {
                    psdCache?.GetPsd(new NicknameRoom(player.Nickname, hand.Room));
                    notesProvider?.GetNotes(new NicknameRoom(player.Nickname, hand.Room));
                }
            return idList.Where(hands.ContainsKey).Select(x => hands[x]).ToList();
        }
    }
}
