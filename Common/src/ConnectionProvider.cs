using Npgsql;

namespace Common
{
    /// <summary>
    /// Holds the connection settings that Loader sets once the database is ready; every later
    /// database call opens its connection here.
    /// </summary>
    public static class ConnectionProvider
    {
        public static IConnectionProvider IConnectionProvider { get; set; }

        /// <summary>
        /// An open connection to the program's database; the caller disposes it.
        /// </summary>
        public static NpgsqlConnection Open()
        {
            return IConnectionProvider.ServerConnection.Open(IConnectionProvider.DatabaseName);
        }
    }
}
