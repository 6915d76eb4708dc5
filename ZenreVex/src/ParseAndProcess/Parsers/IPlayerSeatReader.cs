namespace ZenreVex.ParseAndProcess.Parsers
{
	public interface IPlayerSeatReader
	{
		/// <summary>
		/// Implementations read one seat from reader; readStacksize says whether a stack size is
		/// parsed.
		/// </summary>
		PlayerParsedData ReadPlayerOnSeat(StringReader reader, bool readStacksize);
	}
}
