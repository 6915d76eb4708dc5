/*
 * Streams parsed hands into the handhistory table using PostgreSQL binary COPY. The base class
 * runs the COPY command, and WriteIntoStream writes one row with values in the same order as the
 * command's column list; the int given to the constructor goes into last_import_nmb.
 */
using System;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.ParseAndProcess;
using Npgsql;
using NpgsqlTypes;

namespace ZenreVex.Import
{
	public class SaveHandLightServiceCopyIn : PgCopyIn<HandLightParseResult>
	{
		private readonly int helperString;
		private static string CrLfReplace;

		public SaveHandLightServiceCopyIn(int heroId)
			: base("COPY handhistory (date_played, room_id, gamenumber, hh, last_import_nmb) FROM STDIN (FORMAT BINARY)")
		{
			helperString = heroId;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void WriteIntoStream(HandLightParseResult hand, NpgsqlBinaryImporter writer)
		{
			writer.Write((object)hand.DatePlayed, NpgsqlDbType.Timestamp);
			writer.Write((short)hand.Room, NpgsqlDbType.Smallint);
			writer.Write(hand.GameNumber, NpgsqlDbType.Bigint);
			// CRLF pairs become LF, then Remove is applied with a tab (CrLfReplace, set in the
			// static constructor) and with NUL; PostgreSQL text values cannot hold NUL.
			writer.Write(hand.HH.ToString().Replace("\r\n", "\n").Remove(CrLfReplace).Remove("\0"), NpgsqlDbType.Text);
			writer.Write(helperString, NpgsqlDbType.Integer);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static SaveHandLightServiceCopyIn()
		{
			char replace = '\t';

			CrLfReplace = replace.ToString();
		}
	}
}
