using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
	/// <summary>
	/// Hands read from hand-history files: text files of PokerStars, WPN or PartyPoker hands, and
	/// iPoker XML files (a session &lt;general&gt; followed by &lt;game&gt; elements).
	/// </summary>
	public static class HandsFromFilesProvider
	{
		/// <summary>The processed hands of the file; hands that can't be parsed are left out.</summary>
		public static IEnumerable<Hand> GetHandsFromFile(string file)
		{
			if (FileHelper.IsInXmlFormat(file))
				return GetHhFromIpokerFile(file).Select(x => Hand.FromHandHistory(x, null, null, Rooms.IPoker)).NotNull();

			return ReadHands(file);
		}

		private static IEnumerable<Hand> ReadHands(string file)
		{
			using (var enumerator = new HhFromFileEnumerator(file))
				foreach (var hh in enumerator.ToHhStrokesEnumeration())
				{
					var hand = Hand.FromHandHistory(hh.Hh, hh.Strokes);
					if (hand != null)
						yield return hand;
				}
		}

		/// <summary>
		/// Each complete game of an iPoker file as its own hand history: the session's &lt;general&gt;
		/// and the &lt;game&gt;. A game not yet closed (the file still being written) ends the list.
		/// </summary>
		public static IEnumerable<string> GetHhFromIpokerFile(string file)
		{
			string text;
			using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), Encoding.UTF8, true))
				text = reader.ReadToEnd();

			int gameStart = text.IndexOf("<game ", StringComparison.Ordinal);
			int generalStart = text.IndexOf("<general>", StringComparison.Ordinal);
			int generalEnd = text.IndexOf("</general>", StringComparison.Ordinal) + "</general>".Length;
			if (gameStart < 0 || generalStart < 0 || generalStart > gameStart)
				yield break;
			string general = text.Substring(generalStart, generalEnd - generalStart);

			while (gameStart >= 0)
			{
				int gameEnd = text.IndexOf("</game>", gameStart, StringComparison.Ordinal);
				if (gameEnd < 0)
					yield break;
				gameEnd += "</game>".Length;
				yield return general + "\n" + text.Substring(gameStart, gameEnd - gameStart);
				gameStart = text.IndexOf("<game ", gameEnd, StringComparison.Ordinal);
			}
		}
	}
}
