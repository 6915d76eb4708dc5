using System.Collections.Generic;
using Npgsql;

namespace Common
{
    /// <summary>
    /// Server-level database tasks: existence, drop, version, and adding a column to the program's
    /// database. Identifiers are quoted; values go as parameters.
    /// </summary>
    public static class PgDatabaseHelper
    {
        public static bool DatabaseExists(string dbName, ServerConnection serverConnection)
        {
            using (var connection = serverConnection.Open())
                return (bool)connection.Scalar("SELECT EXISTS (SELECT 1 FROM pg_database WHERE datname = @p0)", dbName);
        }

        /// <summary>
        /// The server's databases that accept connections, by name.
        /// </summary>
        public static List<string> GetDatabaseNames(ServerConnection serverConnection)
        {
            var names = new List<string>();
            using (var connection = serverConnection.Open())
            using (var command = connection.Command("SELECT datname FROM pg_database WHERE datallowconn AND NOT datistemplate ORDER BY datname"))
            using (var reader = command.ExecuteReader())
                while (reader.Read())
                    names.Add(reader.GetString(0));
            return names;
        }

        /// <summary>
        /// Drops the database if it exists. The pooled idle connections of this program to it are
        /// closed first, since PostgreSQL refuses to drop a database that has sessions.
        /// </summary>
        public static void DropDatabase(ServerConnection serverConnection, string dbName)
        {
            using (var pooled = new NpgsqlConnection(serverConnection + "Database=" + dbName))
                NpgsqlConnection.ClearPool(pooled);
            using (var connection = serverConnection.Open())
                connection.Execute("DROP DATABASE IF EXISTS " + QuoteIdentifier(dbName));
        }

        /// <summary>
        /// The version() text of the server of ConnectionProvider.
        /// </summary>
        public static string GetVersion()
        {
            using (var connection = ConnectionProvider.Open())
                return (string)connection.Scalar("SELECT version()");
        }

        /// <summary>
        /// Adds the column to the table of the program's database unless the table has it already
        /// (with whatever type).
        /// </summary>
        public static void AddColumnIfNotExists(string table, string column, string type)
        {
            using (var connection = ConnectionProvider.Open())
                connection.Execute($"ALTER TABLE {QuoteIdentifier(table)} ADD COLUMN IF NOT EXISTS {QuoteIdentifier(column)} {type}");
        }

        public static string QuoteIdentifier(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }
    }
}
