using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
	/// <summary>
	/// A board run twice: the common part and the two run-outs, each as two-char cards.
	/// </summary>
	public class RunItTwiceBoard
	{
		public string BaseBoard;
		/// <summary>The last street dealt once.</summary>
		public Streets RunItTwiceStreet;
		public string RunnedCards1;
		public string RunnedCards2;
	}
}
