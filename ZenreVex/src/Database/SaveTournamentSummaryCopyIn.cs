using System.Text;
using Common;
using Npgsql;
using NpgsqlTypes;
using ZenreVex.ParseAndProcess.Entities;

namespace ZenreVex.Database
{
    /// <summary>
    /// Stores tournament summaries in tournament_summaries: the text as read, and the parsed data
    /// (as JSON) that building the tournament results reads.
    /// </summary>
    public class SaveTournamentSummaryCopyIn : PgCopyIn<TournamentSummarySaveData>
    {
        private readonly int importNumber;

        /// <param name="importNumber">The number of the import (key import_nmb), stored as last_import_nmb.</param>
        public SaveTournamentSummaryCopyIn(int importNumber)
            : base("COPY tournament_summaries (tournament_id, room_id, summary, data, last_import_nmb) FROM STDIN (FORMAT BINARY)")
        {
            this.importNumber = importNumber;
        }

        protected override void WriteIntoStream(TournamentSummarySaveData item, NpgsqlBinaryImporter writer)
        {
            writer.Write(item.ParseData.TournamentId, NpgsqlDbType.Bigint);
            writer.Write((short)item.ParseData.Room, NpgsqlDbType.Smallint);
            writer.Write(item.SummaryText.Replace("\0", ""), NpgsqlDbType.Text);
            writer.Write(Encoding.UTF8.GetBytes(JsonHelper.Serialize(item.ParseData)), NpgsqlDbType.Bytea);
            writer.Write(importNumber, NpgsqlDbType.Integer);
        }
    }
}
