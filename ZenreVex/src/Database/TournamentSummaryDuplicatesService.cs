using System.Collections.Generic;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Tells whether a tournament's summary is stored already. The stored ones are read on the
    /// first check; a summary answered as new counts as stored from then on (its COPY commits only
    /// at the end of the import).
    /// </summary>
    public class TournamentSummaryDuplicatesService
    {
        private HashSet<(Rooms, long)> imported;

        public bool IsImported(long tournamentId, Rooms room)
        {
            if (imported == null)
            {
                imported = new HashSet<(Rooms, long)>();
                using (var connection = ConnectionProvider.Open())
                using (var command = connection.Command("SELECT room_id, tournament_id FROM tournament_summaries"))
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                        imported.Add(((Rooms)reader.GetInt16(0), reader.GetInt64(1)));
            }
            return !imported.Add((room, tournamentId));
        }
    }
}
