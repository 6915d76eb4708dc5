using ZenreVex.Database;

namespace ZenreVex.Import
{
	/// <summary>Counts the tournament summaries stored in the database (key tournament_summaries_count).</summary>
	public class UnbuiltTournamentSummariesProvider
	{
		public void IncrementSummariesCount(int count)
		{
			DatabaseService.IncrementValue(DatabaseService.TournamentSummariesCountKey, count);
		}
	}
}
