/*
 * Finds the on-screen window for a hand's table by matching window titles against the hand's table
 * name. FindTable chooses its search calls by room, tries room-specific class names first, and
 * falls back to broader searches when the converted-hand-history setting is on. IsTableMatch is
 * the title test used by every search.
 */
using System;
using System.Linq;
using Common;
using ZenreVex.Config;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
	public class FindTableHelper : IFindTable
	{
		public IntPtr FindTable(Hand hand)
		{
			IntPtr table = IntPtr.Zero;

			// Pacific returns from its own branch, so the shared fallbacks below never run for it.
			if (hand.Room != Rooms.Pacific)
			{
				table = WinApiHelper.FindTable(title => IsTableMatch(hand.TableName, hand.Room, title),
											   hand.Room.GetClassName());
			}
			else
			{
				IntPtr result = WinApiHelper.FindTablePacific(title => IsTableMatch(hand.TableName, hand.Room, title),
															  hand.Room.GetClassName());
				if (result == IntPtr.Zero)
					result = WinApiHelper.FindTablePacific(title => IsTableMatch(hand.TableName, hand.Room, title), "Qt5QWindowIcon");

				if (ConfigHudGeneral.I.EnableHudBasedOnConvertedHh && result == IntPtr.Zero)
					result = WinApiHelper.FindTable(title => IsTableMatch(hand.TableName, hand.Room, title));

				return result;
			}

			// A hit from the room's own class name ends the search.
			if (table != IntPtr.Zero)
				return table;

			if (hand.Room == Rooms.WinningPokerNetwork)
				table = WinApiHelper.FindTable(title => IsTableMatch(hand.TableName, hand.Room, title));

			if (hand.Room == Rooms.IPoker)
			{
				table = WinApiHelper.FindTable(title => IsTableMatch(hand.TableName, hand.Room, title), "Qt5QWindowIcon");

				if (table == IntPtr.Zero)
					table = WinApiHelper.FindTable(title => IsTableMatch(hand.TableName, hand.Room, title), "Qt5QWindowOwnDCIcon");
			}

			if (ConfigHudGeneral.I.EnableHudBasedOnConvertedHh && table == IntPtr.Zero)
				table = WinApiHelper.FindTable(title => IsTableMatch(hand.TableName, hand.Room, title));

			return table;
		}

		public bool IsTableMatch(string tableName, Rooms room, string tableTitle)
		{
			// The search is ordinal, so case must match exactly.
			int tableNameIndex = tableTitle.IndexOf(tableName, StringComparison.Ordinal);
			if (tableNameIndex == -1)
				return false;

			if (room == Rooms.PokerStars)
				return true;

			StringReader sr2 = new StringReader(tableTitle);
			sr2.SkipTo(tableNameIndex + tableName.Length);

			// Digits right after the name mean a different table. For example, name "Oslo 1"
			// inside title "Oslo 12" is rejected.
			int? reservedPart = sr2.ReadIntFromCurrent(true);
			if (reservedPart.HasValue)
				return false;

			// for winning poker network room:
			// room name can be "OSS" and table name can be "OSS - 103"
			if (room == Rooms.WinningPokerNetwork &&
				(sr2.Next(" -") || sr2.Next("-")))
			{
				// For room "OSS", title "OSS - 103" gives a number after the dash, so it is
				// rejected.
				int? reservedPart3 = sr2.SkipAfter("- ").ReadIntFromCurrent(true);
				if (reservedPart3.HasValue)
					return false;
			}

			if (tableName.EndsWithInteger())
				return true;

			StringReader sr = new StringReader(tableTitle).SkipTo(tableNameIndex + tableName.Length);
			if (sr.Current != ' ')
				return true;

			// A space followed by a number below 100 rejects the title, so name "Oslo" fails on
			// "Oslo 5" but passes on "Oslo 150". If no number is read, the null comparison is
			// false and the title matches.
			int? reservedPart4 = sr.Skip(1).ReadIntFromCurrent(true);
			if (reservedPart4 < 100)
				return false;

			return true;
		}
	}
}
