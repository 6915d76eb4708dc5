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
		private readonly string helperString;
		private static string CrLfReplace;

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void WriteIntoStream(HandLightParseResult hand, NpgsqlBinaryImporter writer)
		{
			writer.Write(hand.DatePlayed, NpgsqlDbType.Timestamp);
			writer.Write((short)hand.Room, NpgsqlDbType.Smallint);
			writer.Write(hand.GameNumber, NpgsqlDbType.Bigint);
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
