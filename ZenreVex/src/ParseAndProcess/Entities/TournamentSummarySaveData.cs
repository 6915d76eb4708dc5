/*
 * Pairs parsed tournament summary data with its raw summary text.
 */
namespace ZenreVex.ParseAndProcess.Entities
{
    public class TournamentSummarySaveData
    {
        public TournamentSummaryParseData ParseData;

        public string SummaryText;
    }
}
