using System.Collections.Generic;

namespace ZenreVex.ParseAndProcess.Helpers
{
	/// <summary>One hand's text as read from a file, with its lines.</summary>
	public class HhStrokes
	{
		public string Hh;
		public List<string> Strokes;
	}
}
