using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Parsers
{
	public class ActionParsedData
	{
		public string Nickname;
		public ActionTypes Type;
		public Streets Street;
		/// <summary>
		/// Chips put in by this action alone (0 for check/fold). For a raise this is neither the
		/// "raise to" nor the "raise by" of the text, but what the player adds now: the "to" total
		/// minus what he already had in front of him on this street (blinds included preflop).
		/// </summary>
		public double Amount;
		/// <summary>For Raise only: the street total the player raised to; 0 otherwise.</summary>
		public double RaiseTo;
		public bool IsAllin;

		public override string ToString()
		{
			return $"{Street} {Nickname} {Type} {Amount}{(IsAllin ? " all-in" : "")}";
		}
	}
}
