using System.Collections.Generic;
using System.Linq;
using Common;

namespace ZenreVex.Import.Database.Filters
{
    /// <summary>
    /// Short ids (1, 2, ...) of entity ids, which the stored statistics use. Kept in a table
    /// (long_id, short_id) of the database (filters_ids, filter_groups_ids), so that a short id keeps
    /// its meaning; only in memory while no database is set (ConnectionProvider).
    /// </summary>
    public class ShortIdsTable
    {
        private readonly string _table;
        private Dictionary<int, int> _shortIds;
        private Dictionary<int, int> _longIds;

        public ShortIdsTable(string table)
        {
            _table = table;
        }

        private static bool HasDatabase => ConnectionProvider.IConnectionProvider != null;

        /// <summary>The id's short id, given (and stored) on first request.</summary>
        public int GetShortId(int longId)
        {
            lock (this)
            {
                Load();
                if (!_shortIds.TryGetValue(longId, out int shortId))
                {
                    shortId = _longIds.Keys.DefaultIfEmpty(0).Max() + 1;
                    if (HasDatabase)
                        using (var connection = ConnectionProvider.Open())
                            connection.Execute("INSERT INTO " + _table + " (long_id, short_id) VALUES (@p0, @p1)", longId, shortId);
                    _shortIds[longId] = shortId;
                    _longIds[shortId] = longId;
                }
                return shortId;
            }
        }

        /// <summary>The id a short id was given to; 0 when none.</summary>
        public int GetLongId(int shortId)
        {
            lock (this)
            {
                Load();
                return _longIds.TryGetValue(shortId, out int longId) ? longId : 0;
            }
        }

        private void Load()
        {
            if (_shortIds != null)
                return;
            _shortIds = new Dictionary<int, int>();
            _longIds = new Dictionary<int, int>();
            if (!HasDatabase)
                return;
            using (var connection = ConnectionProvider.Open())
            using (var command = connection.Command("SELECT long_id, short_id FROM " + _table))
            using (var reader = command.ExecuteReader())
                while (reader.Read())
                {
                    _shortIds[reader.GetInt32(0)] = reader.GetInt32(1);
                    _longIds[reader.GetInt32(1)] = reader.GetInt32(0);
                }
        }
    }
}
