using System;
using Npgsql;

namespace Common
{
    public static class DbExtensions
    {
        /// <summary>
        /// A command whose SQL names its values @p0, @p1, ... in the order given; null is sent as NULL.
        /// </summary>
        public static NpgsqlCommand Command(this NpgsqlConnection connection, string sql, params object[] values)
        {
            var command = new NpgsqlCommand(sql, connection);
            for (int i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue("p" + i, values[i] ?? DBNull.Value);
            return command;
        }

        public static int Execute(this NpgsqlConnection connection, string sql, params object[] values)
        {
            using (var command = connection.Command(sql, values))
                return command.ExecuteNonQuery();
        }

        /// <summary>
        /// The first column of the first row, or null when there is no row or the value is NULL.
        /// </summary>
        public static object Scalar(this NpgsqlConnection connection, string sql, params object[] values)
        {
            using (var command = connection.Command(sql, values))
            {
                object value = command.ExecuteScalar();
                return value is DBNull ? null : value;
            }
        }
    }
}
