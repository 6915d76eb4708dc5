using System;
using System.IO;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// The hand-history files imported already (imported_files): a file counts as imported while
    /// its path, last write time and size are the ones stored.
    /// </summary>
    public static class ImportedFilesService
    {
        /// <param name="resultOnError">What to answer when the file or the database can't be read.</param>
        public static bool IsFileImportedOrCatch(string file, bool resultOnError)
        {
            try
            {
                var info = new FileInfo(file);
                using (var connection = ConnectionProvider.Open())
                    return connection.Scalar("SELECT 1 FROM imported_files WHERE file_path = @p0 AND last_modified_date = @p1 AND file_size = @p2 LIMIT 1",
                        info.FullName, GetLastWriteTime(info), info.Length) != null;
            }
            catch (Exception e)
            {
                LogSessions.Import.LogException("ImportedFilesService: can't check " + file, e);
                return resultOnError;
            }
        }

        public static void MarkFileAsImported(string file)
        {
            var info = new FileInfo(file);
            using (var connection = ConnectionProvider.Open())
                connection.Execute("SELECT update_imported_file(@p0, @p1, @p2)", info.FullName, GetLastWriteTime(info), info.Length);
        }

        /// <summary>
        /// Whole seconds, so the time compares equal after its round trip through the database.
        /// </summary>
        private static DateTime GetLastWriteTime(FileInfo info)
        {
            var time = info.LastWriteTimeUtc;
            return new DateTime(time.Ticks - time.Ticks % TimeSpan.TicksPerSecond);
        }
    }
}
