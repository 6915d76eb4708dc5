namespace ZenreVex.ParseAndProcess.Helpers
{
	/// <summary>
	/// The hand's data breaks a rule of the game (order of actions, amounts...). Hand is the hand
	/// checked, when known.
	/// </summary>
	public class InvalidHandDataException : HandProcessingException
	{
		public Hand Hand { get; }

		public InvalidHandDataException(string message, Hand hand = null)
			: base(hand == null ? message : $"{message} (hand #{hand.GameNumber})")
		{
			Hand = hand;
		}
	}
}
