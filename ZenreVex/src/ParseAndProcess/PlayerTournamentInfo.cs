namespace ZenreVex.ParseAndProcess
{
	/// <summary>
	/// What a hand history tells about a player's tournament.
	/// </summary>
	public class PlayerTournamentInfo
	{
		public bool LeftTournament;
		public int Place;
		public double Prize;
		public double Bounty;
		public int RebuysCount;
		public double RebuyAmount;

		public bool DidRebuy => RebuysCount > 0;
	}
}
