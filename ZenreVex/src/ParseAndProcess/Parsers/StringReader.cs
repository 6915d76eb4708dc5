using System.Globalization;

namespace ZenreVex.ParseAndProcess.Parsers
{
	/// <summary>
	/// Forward reader over one hand-history line (stroke). Read* methods move past what they read.
	/// </summary>
	public class StringReader
	{
		public readonly string Stroke;
		public int Position;

		public StringReader(string stroke)
		{
			Stroke = stroke;
		}

		public bool IsEnd => Position >= Stroke.Length;

		/// <summary>The char at the position; '\0' at the end.</summary>
		public char Current => IsEnd ? '\0' : Stroke[Position];

		public StringReader Skip(int count)
		{
			Position += count;
			return this;
		}

		public StringReader SkipTo(int index)
		{
			Position = index;
			return this;
		}

		/// <summary>Moves past the next occurrence of str, or to the end when there is none.</summary>
		public StringReader SkipAfter(string str)
		{
			int index = IsEnd ? -1 : Stroke.IndexOf(str, Position, System.StringComparison.Ordinal);
			Position = index == -1 ? Stroke.Length : index + str.Length;
			return this;
		}

		/// <summary>Whether the text at the position starts with str.</summary>
		public bool Next(string str)
		{
			return !IsEnd && string.CompareOrdinal(Stroke, Position, str, 0, str.Length) == 0;
		}

		/// <summary>Skips spaces, then reads up to the next space or the end.</summary>
		public string ReadWord()
		{
			while (Current == ' ')
				Position++;
			int start = Position;
			while (!IsEnd && Current != ' ')
				Position++;
			return Stroke.Substring(start, Position - start);
		}

		/// <summary>Reads from the position up to index (exclusive), and stops there.</summary>
		public string ReadUntil(int index)
		{
			string result = Stroke.Substring(Position, index - Position);
			Position = index;
			return result;
		}

		/// <summary>Skips to the first digit and reads an integer; null when no digit follows.</summary>
		public int? ReadInt(bool allowThousandsSeparator = false)
		{
			while (!IsEnd && !char.IsDigit(Current))
				Position++;
			return ReadIntFromCurrent(allowThousandsSeparator);
		}

		/// <summary>Reads an integer that starts right at the position; null when no digit is there.</summary>
		public int? ReadIntFromCurrent(bool allowThousandsSeparator)
		{
			return (int?)ReadLongFromCurrent(allowThousandsSeparator);
		}

		/// <summary>Skips to the first digit and reads a long (game numbers); null when no digit follows.</summary>
		public long? ReadLong()
		{
			while (!IsEnd && !char.IsDigit(Current))
				Position++;
			return ReadLongFromCurrent(false);
		}

		private long? ReadLongFromCurrent(bool allowThousandsSeparator)
		{
			int start = Position;
			while (!IsEnd && (char.IsDigit(Current) || (allowThousandsSeparator && Current == ',' && Position > start)))
				Position++;
			if (Position == start)
				return null;
			return long.Parse(Stroke.Substring(start, Position - start).Replace(",", ""), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Skips what precedes the number (spaces, currency signs), then reads "1,500", "0.25", "-3".
		/// Commas are thousands separators. Throws FormatException when no number follows.
		/// </summary>
		public double ReadDouble()
		{
			while (!IsEnd && !char.IsDigit(Current) && !(Current == '-' && Position + 1 < Stroke.Length && char.IsDigit(Stroke[Position + 1])))
				Position++;
			int start = Position;
			if (Current == '-')
				Position++;
			while (!IsEnd && (char.IsDigit(Current) || ((Current == ',' || Current == '.') && Position + 1 < Stroke.Length && char.IsDigit(Stroke[Position + 1]))))
				Position++;
			return double.Parse(Stroke.Substring(start, Position - start).Replace(",", ""), NumberStyles.Float, CultureInfo.InvariantCulture);
		}
	}
}
