using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ZenreVex.ParseAndProcess.Helpers
{
	/// <summary>
	/// Cuts a hand-history text file into hands: a hand ends at a blank line or where the next
	/// hand's first line starts (PokerStars, WPN text, PartyPoker).
	/// </summary>
	public class HhFromFileEnumerator : IDisposable
	{
		private static readonly string[] HandStarts = { "PokerStars Hand #", "PokerStars Zoom Hand #", "PokerStars Game #", "Game started at: ", "#Game No" };
		private readonly TextReader reader;

		public HhFromFileEnumerator(string file)
			// Shared read: a poker client may still be writing the file.
			: this(new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), Encoding.UTF8, true))
		{
		}

		public HhFromFileEnumerator(TextReader reader)
		{
			this.reader = reader;
		}

		public IEnumerable<HhStrokes> ToHhStrokesEnumeration()
		{
			var strokes = new List<string>();
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				line = line.Trim('\uFEFF');
				if (line.Trim().Length == 0 || IsHandStart(line))
				{
					if (strokes.Count > 0)
						yield return ToHh(strokes);
					strokes = new List<string>();
					if (line.Trim().Length == 0)
						continue;
				}

				strokes.Add(line);
			}

			if (strokes.Count > 0)
				yield return ToHh(strokes);
		}

		private static bool IsHandStart(string line)
		{
			foreach (var start in HandStarts)
				if (line.StartsWith(start, StringComparison.Ordinal))
					return true;
			return false;
		}

		private static HhStrokes ToHh(List<string> strokes)
		{
			return new HhStrokes { Hh = string.Join("\r\n", strokes), Strokes = strokes };
		}

		public void Dispose()
		{
			reader.Dispose();
		}
	}
}
