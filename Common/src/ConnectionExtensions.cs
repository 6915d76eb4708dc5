/*
 * Opens PostgreSQL connections through Npgsql, building the connection string from the
 * ServerConnection's string form followed by a Database setting, which defaults to the postgres
 * database. TryOpen checks connectivity by opening a connection and disposing it straight away.
 */
using System;
using System.Data.Common;
using System.Runtime.CompilerServices;
using Npgsql;

namespace Common
{
    public static class ConnectionExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TryOpen(this ServerConnection sc)
        {
            try
            {
                // Any exception, including the one Open wraps, turns into false.
                using (Open(sc))
                    return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static NpgsqlConnection Open(this ServerConnection sc)
        {
            return Open(sc, "postgres");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static NpgsqlConnection Open(this ServerConnection sc, string dbName)
        {
            try
            {
                // Concatenation uses sc's string form, so it must end where a new setting can
                // begin.
                var connection = new NpgsqlConnection(sc + "Database=" + dbName);
                connection.Open();
                // The caller owns the open connection and must dispose it.
                return connection;
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Failed to open database connection. Please, check your PostgreSQL database settings and reboot your computer.", ex);
            }
        }
    }
}
