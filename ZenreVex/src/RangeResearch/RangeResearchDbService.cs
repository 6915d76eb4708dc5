using System.IO;
using Common;
using ProtoBuf;
using ZenreVex.Database;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// The reports table of the current database (report_id, header, data: protobuf).
    /// </summary>
    public class RangeResearchDbService : IRangeResearchDbService
    {
        /// <summary>
        /// Returns null when the header read back is null; otherwise the stored protobuf bytes are
        /// deserialized.
        /// </summary>
        public RangeReportResultHeader GetReportHeader(int reportId)
        {
            using (var connection = ConnectionProvider.Open())
            {
                var header = (byte[])connection.Scalar("SELECT header FROM reports WHERE report_id = @p0", reportId);
                return header == null ? null : Deserialize<RangeReportResultHeader>(header);
            }
        }

        /// <summary>
        /// Returns null when no row exists. A NULL column gives a null member, so a row written
        /// only by SaveReportHeader comes back with Data null.
        /// </summary>
        public RangeReportResult GetReport(int reportId)
        {
            using (var connection = ConnectionProvider.Open())
            using (var command = connection.Command("SELECT header, data FROM reports WHERE report_id = @p0", reportId))
            using (var reader = command.ExecuteReader())
            {
                if (!reader.Read())
                    return null;
                return new RangeReportResult
                {
                    Header = reader.IsDBNull(0) ? null : Deserialize<RangeReportResultHeader>((byte[])reader.GetValue(0)),
                    Data = reader.IsDBNull(1) ? null : Deserialize<RangeReportResultData>((byte[])reader.GetValue(1))
                };
            }
        }

        /// <summary>
        /// Upsert keyed by header.Report.Id. A conflict replaces only the header, so any stored
        /// data is kept.
        /// </summary>
        public void SaveReportHeader(RangeReportResultHeader header)
        {
            using (var connection = ConnectionProvider.Open())
                connection.Execute("INSERT INTO reports (report_id, header) VALUES (@p0, @p1) ON CONFLICT (report_id) DO UPDATE SET header = EXCLUDED.header",
                    header.Report.Id, ProtoHelper.SerializeToBytes(header));
        }

        /// <summary>
        /// Replaces both columns. A null Data writes NULL and clears data saved earlier.
        /// </summary>
        public void SaveReport(RangeReportResult result)
        {
            using (var connection = ConnectionProvider.Open())
                connection.Execute("INSERT INTO reports (report_id, header, data) VALUES (@p0, @p1, @p2) ON CONFLICT (report_id) DO UPDATE SET header = EXCLUDED.header, data = EXCLUDED.data",
                    result.Header.Report.Id, ProtoHelper.SerializeToBytes(result.Header), result.Data == null ? null : ProtoHelper.SerializeToBytes(result.Data));
        }

        private static T Deserialize<T>(byte[] bytes) => Serializer.Deserialize<T>(new MemoryStream(bytes));

        /// <summary>
        /// An id with no row deletes nothing.
        /// </summary>
        public void DeleteReport(int reportId)
        {
            using (var connection = ConnectionProvider.Open())
                connection.Execute("DELETE FROM reports WHERE report_id = @p0", reportId);
        }
    }
}
