using System.Collections.Generic;
using System.Threading.Tasks;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Every player's BaseStats from the players table, kept in memory. The light import adds
    /// hands here; FlushChanges writes what was added since the last flush.
    /// </summary>
    public class PlayersBaseStatsRepository
    {
        private readonly Dictionary<NicknameRoom, BaseStats> players = new Dictionary<NicknameRoom, BaseStats>();
        /// <summary>
        /// Not readonly: FlushChanges swaps in a new dictionary so that hands added during a write
        /// are kept apart from those being written.
        /// </summary>
        private Dictionary<NicknameRoom, BaseStats> added = new Dictionary<NicknameRoom, BaseStats>();
        private Task loading;

        public bool IsLoaded { get; private set; }

        public void LoadInBackground()
        {
            // Until this finishes, Get sees only the hands added by UpdateBaseStats.
            loading = Task.Factory.StartNew(Load);
        }

        /// <summary>
        /// Reads the players table, replacing what is in memory (apart from additions not yet
        /// flushed).
        /// </summary>
        public void Load()
        {
            // The table is read into a separate dictionary outside the lock, so Get and
            // UpdateBaseStats are not blocked during the read.
            var loaded = new Dictionary<NicknameRoom, BaseStats>();
            using (var connection = ConnectionProvider.Open())
            using (var command = connection.Command("SELECT nickname, room_id, vpip_cases, pfr_cases, vpip_opps, limp_cases, limp_opps, hands FROM players"))
            using (var reader = command.ExecuteReader())
                while (reader.Read())
                {
                    var key = new NicknameRoom(reader.GetString(0), (Rooms)reader.GetInt32(1));
                    // Several rows with the same nickname and room are summed into one entry.
                    if (!loaded.TryGetValue(key, out var stats))
                        loaded.Add(key, stats = new BaseStats());
                    stats.Add(new BaseStats
                    {
                        VpipCases = reader.GetInt32(2), PfrCases = reader.GetInt32(3), VpipOpps = reader.GetInt32(4),
                        LimpCases = reader.GetInt32(5), LimpOpps = reader.GetInt32(6), Hands = reader.GetInt32(7)
                    });
                }
            lock (players)
            {
                // Additions not yet flushed are not in the table, so they are added on top of what
                // was read; otherwise the reload would drop them.
                foreach (var pending in added)
                {
                    if (!loaded.TryGetValue(pending.Key, out var stats))
                        loaded.Add(pending.Key, stats = new BaseStats());
                    stats.Add(pending.Value);
                }
                players.Clear();
                foreach (var player in loaded)
                    players.Add(player.Key, player.Value);
                // IsLoaded is set under the same lock as the swap, so it is only true once the
                // loaded stats are in place.
                IsLoaded = true;
            }
        }

        /// <summary>
        /// Returns once the background load has ended; at once when none was started.
        /// </summary>
        public void WaitLoadingPlayers()
        {
            // If Load failed, Wait throws its exception wrapped in an AggregateException.
            loading?.Wait();
        }

        /// <summary>
        /// Null for a player without hands.
        /// </summary>
        public BaseStats Get(string nickname, Rooms room)
        {
            lock (players)
                return players.TryGetValue(new NicknameRoom(nickname, room), out var stats) ? stats : null;
        }

        /// <summary>
        /// Adds one hand of the player.
        /// </summary>
        public void UpdateBaseStats(string nickname, Rooms room, bool didVpip, bool didPfr, bool hadVpipOpp, bool didLimp, bool hadLimpOpp)
        {
            var hand = new BaseStats
            {
                Hands = 1, VpipCases = didVpip ? 1 : 0, PfrCases = didPfr ? 1 : 0, VpipOpps = hadVpipOpp ? 1 : 0,
                LimpCases = didLimp ? 1 : 0, LimpOpps = hadLimpOpp ? 1 : 0
            };
            var key = new NicknameRoom(nickname, room);
            // The in-memory stats and the pending additions change under one lock, so a flush
            // takes either all of a hand or none of it.
            lock (players)
            {
                if (!players.TryGetValue(key, out var stats))
                    players.Add(key, stats = new BaseStats());
                stats.Add(hand);
                if (!added.TryGetValue(key, out var pending))
                    added.Add(key, pending = new BaseStats());
                pending.Add(hand);
            }
        }

        /// <summary>
        /// Adds the hands imported since the last flush to the players table, in one transaction.
        /// </summary>
        public void FlushChanges()
        {
            Dictionary<NicknameRoom, BaseStats> toWrite;
            lock (players)
            {
                // The swap happens under the lock; hands added while the write runs go into the
                // new dictionary.
                toWrite = added;
                added = new Dictionary<NicknameRoom, BaseStats>();
            }
            if (toWrite.Count == 0)
                return;
            try
            {
                Write(toWrite);
            }
            catch
            {
                // Kept for the next flush.
                lock (players)
                    foreach (var player in toWrite)
                    {
                        if (!added.TryGetValue(player.Key, out var pending))
                            added.Add(player.Key, pending = new BaseStats());
                        pending.Add(player.Value);
                    }
                throw;
            }
        }

        private static void Write(Dictionary<NicknameRoom, BaseStats> toWrite)
        {
            using (var connection = ConnectionProvider.Open())
            using (var transaction = connection.BeginTransaction())
            {
                foreach (var player in toWrite)
                {
                    var s = player.Value;
                    object[] values = { player.Key.Nickname, (int)player.Key.Room, s.VpipCases, s.PfrCases, s.VpipOpps, s.LimpCases, s.LimpOpps, s.Hands };
                    // Adds to an existing row. When no row matches, one is inserted with these
                    // counts. @p0 to @p7 take the values in array order. Without Commit the
                    // transaction rolls back, so a failure writes nothing.
                    if (connection.Execute(@"UPDATE players SET vpip_cases = vpip_cases + @p2, pfr_cases = pfr_cases + @p3, vpip_opps = vpip_opps + @p4,
                        limp_cases = limp_cases + @p5, limp_opps = limp_opps + @p6, hands = hands + @p7 WHERE nickname = @p0 AND room_id = @p1", values) == 0)
                        connection.Execute(@"INSERT INTO players (nickname, room_id, vpip_cases, pfr_cases, vpip_opps, limp_cases, limp_opps, hands)
                            VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)", values);
                }
                transaction.Commit();
            }
        }
    }
}
