using System.Collections.Generic;
using System.Text;
using Common;
using Newtonsoft.Json;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess.Entities;

namespace ZenreVex.Import
{
	/// <summary>
	/// Counts the tournament summaries stored in the database (key tournament_summaries_count) and gives
	/// those not built yet: above key max_imported_summary_id (ProcessedSummariesProvider).
	/// </summary>
	public class UnbuiltTournamentSummariesProvider
	{
		public void IncrementSummariesCount(int count)
		{
			DatabaseService.IncrementValue(DatabaseService.TournamentSummariesCountKey, count);
		}

		/// <summary>The summaries not built yet, by their id, in the order stored.</summary>
		public List<KeyValuePair<int, TournamentSummaryParseData>> GetUnbuiltSummaries()
		{
			var summaries = new List<KeyValuePair<int, TournamentSummaryParseData>>();
			using (var connection = ConnectionProvider.Open())
			using (var command = connection.Command("SELECT id, data FROM tournament_summaries WHERE id > @p0 ORDER BY id",
				       DatabaseService.GetIntValue(ProcessedSummariesProvider.MaxBuiltSummaryIdKey)))
			using (var reader = command.ExecuteReader())
				while (reader.Read())
					summaries.Add(new KeyValuePair<int, TournamentSummaryParseData>(reader.GetInt32(0),
						JsonConvert.DeserializeObject<TournamentSummaryParseData>(Encoding.UTF8.GetString((byte[])reader.GetValue(1)))));
			return summaries;
		}
	}
}
