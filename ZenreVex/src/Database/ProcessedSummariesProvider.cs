using System.Collections.Generic;
using Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// The tournaments whose summary is built into the statistics already: those of the stored
    /// summaries up to key max_imported_summary_id. Then rebuys, prize and place come from the
    /// summary, not from the hands. Read on first use; Reset after building summaries.
    /// </summary>
    public class ProcessedSummariesProvider
    {
        public const string MaxBuiltSummaryIdKey = "max_imported_summary_id";

        private HashSet<long> built;

        public bool IsSummaryBuilt(long tournamentId)
        {
            lock (this)
            {
                if (built == null)
                {
                    var loaded = new HashSet<long>();
                    using (var connection = ConnectionProvider.Open())
                    using (var command = connection.Command("SELECT tournament_id FROM tournament_summaries WHERE id <= @p0", DatabaseService.GetIntValue(MaxBuiltSummaryIdKey)))
                    using (var reader = command.ExecuteReader())
                        while (reader.Read())
                            loaded.Add(reader.GetInt64(0));
                    built = loaded;
                }
                return built.Contains(tournamentId);
            }
        }

        public void Reset()
        {
            lock (this)
                built = null;
        }
    }
}
