namespace ZenreVex.ParseAndProcess
{
	/// <summary>
	/// A hand history text that can't be parsed; Hh is the text.
	/// </summary>
	public class HandParsingException : HandProcessingException
	{
		public string Hh { get; }

		public HandParsingException(string message, string hh)
			: base(message)
		{
			Hh = hh;
		}
	}
}
