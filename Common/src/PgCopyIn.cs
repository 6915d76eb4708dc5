using System;
using Npgsql;

namespace Common
{
    /// <summary>
    /// Writes items into a table through one binary COPY on a connection of its own. The COPY
    /// starts with the first item and is committed by Dispose; until then no row is visible.
    /// </summary>
    public abstract class PgCopyIn<T> : IDisposable
    {
        private readonly string copyCommand;
        private NpgsqlConnection connection;
        private NpgsqlBinaryImporter importer;

        /// <param name="copyCommand">"COPY table (columns) FROM STDIN (FORMAT BINARY)", the columns
        /// in the order WriteIntoStream writes them.</param>
        protected PgCopyIn(string copyCommand)
        {
            this.copyCommand = copyCommand;
        }

        /// <summary>
        /// Writes the columns of one row.
        /// </summary>
        protected abstract void WriteIntoStream(T item, NpgsqlBinaryImporter writer);

        public void Write(T item)
        {
            if (importer == null)
            {
                connection = ConnectionProvider.Open();
                importer = connection.BeginBinaryImport(copyCommand);
            }
            importer.StartRow();
            WriteIntoStream(item, importer);
        }

        public void Dispose()
        {
            try
            {
                importer?.Complete();
            }
            finally
            {
                importer?.Dispose();
                connection?.Dispose();
                importer = null;
                connection = null;
            }
        }
    }
}
