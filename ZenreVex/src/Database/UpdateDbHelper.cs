using Common;

namespace ZenreVex.Database
{
	/// <summary>
	/// Brings a database made by an older version up to the one CreateDatabaseQueries builds.
	/// </summary>
	public static class UpdateDbHelper
	{
		/// <summary>
		/// The key_value entries that PostBuild seeds, with their seed values.
		/// </summary>
		private static readonly string[,] KeyValueSeeds =
		{
			{ DatabaseService.DbVersionKey, "20160521" }, { DatabaseService.ImportNumberKey, "1" }, { DatabaseService.BuiltHandsCountKey, "0" },
			{ DatabaseService.HhCountKey, "0" }, { DatabaseService.LastBuiltHandIdKey, "0" }, { ProcessedSummariesProvider.MaxBuiltSummaryIdKey, "0" },
			{ DatabaseService.TournamentSummariesCountKey, "0" }, { "tournament_summaries_built_count", "0" },
			{ DatabaseService.IsHandHistoryConsistentKey, "1" }, { "is_players_pdi_consistent", "1" },
			{ DatabaseService.MinDatePlayedKey, "" }, { DatabaseService.MaxDatePlayedKey, "" }
		};

		/// <summary>
		/// Adds every seeded key_value entry that the database lacks, leaving present ones as they are.
		/// </summary>
		public static void Update()
		{
			using (var connection = ConnectionProvider.Open())
				for (int i = 0; i < KeyValueSeeds.GetLength(0); i++)
					connection.Execute("INSERT INTO key_value (key, value) VALUES (@p0, @p1) ON CONFLICT (key) DO NOTHING", KeyValueSeeds[i, 0], KeyValueSeeds[i, 1]);
		}
	}
}
