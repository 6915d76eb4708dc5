namespace ZenreVex.ParseAndProcess
{
	/// <summary>
	/// Where a player stands while Hand.Process replays the actions.
	/// </summary>
	public class CurrentActionData
	{
		public PlayerInHand Player;
		/// <summary>Chips left behind.</summary>
		public double Stack;
		/// <summary>Chips in front of the player on the current street (live blinds included).</summary>
		public double StreetBet;
		/// <summary>Everything put in the pot so far, dead money included.</summary>
		public double Invested;
		public bool IsFolded;

		public bool IsAllin => Stack < 1e-6;

		/// <summary>Still in the hand and able to act.</summary>
		public bool CanAct => !IsFolded && !IsAllin;
	}
}
