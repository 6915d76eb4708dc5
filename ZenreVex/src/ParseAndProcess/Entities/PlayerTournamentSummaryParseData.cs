namespace ZenreVex.ParseAndProcess.Entities
{
	/// <summary>What a tournament summary file says about one player.</summary>
	public class PlayerTournamentSummaryParseData
	{
		/// <summary>Prize won, in the tournament's currency.</summary>
		public double Prize;
		/// <summary>Finishing place; 0 while still playing.</summary>
		public int Place;
	}
}
