using System.Threading.Tasks;
using Common;
using Npgsql;
using ZenreVex.Common;
using ZenreVex.Database.Queries;

namespace ZenreVex.Database
{
	/// <summary>
	/// Gets the database server ready at start and creates the program's database.
	/// </summary>
	public static class DatabaseLoader
	{
		public const int BundledServerPort = 5435;
		public const string BundledDatabaseName = "calsalia";

		/// <summary>
		/// For the bundled server: sets its connection (localhost, superuser postgres) and default
		/// database name, and starts it on its data folder unless it runs. A custom server is left
		/// as the settings name it.
		/// </summary>
		public static async Task LoadAsync(ILoadStatusObserver observer)
		{
			ConfigDbServer config = ConfigDbServer.I;
			if (config.IsUsingCustomServer)
				return;
			config.BundledServerConnection = new ServerConnection { Host = "localhost", Port = BundledServerPort, User = "postgres", Password = "" };
			if (string.IsNullOrEmpty(config.BundledServerDatabaseName))
				config.BundledServerDatabaseName = BundledDatabaseName;
			if (!PgBundledServerHelper.IsServerActive(config.DataDirectory, LogSessions.Database))
			{
				observer.OnStatusChanged("Starting database server...");
				await Task.Run(() => PgBundledServerHelper.StartServer(config.DataDirectory, BundledServerPort, LogSessions.Database));
			}
		}

		/// <summary>
		/// Creates the database when the server has none of that name, in the order of
		/// CreateDatabaseQueries: CreateDatabase, CreateLanguage, then BuildDatabase and PostBuild in
		/// one transaction, so that a database is either built whole or not marked built.
		/// </summary>
		public static Task CreateDatabaseIfNotExists(string dbName, ServerConnection serverConnection, ILoadStatusObserver observer)
		{
			return Task.Run(() =>
			{
				if (PgDatabaseHelper.DatabaseExists(dbName, serverConnection))
					return;
				observer?.OnStatusChanged("Creating database...");
				using (var connection = serverConnection.Open())
					connection.Execute(CreateDatabaseQueries.CreateDatabase(dbName));
				using (var connection = serverConnection.Open(dbName))
				{
					try
					{
						connection.Execute(CreateDatabaseQueries.CreateLanguage());
					}
					catch (PostgresException e) when (e.SqlState == PostgresErrorCodes.DuplicateObject)
					{
						// Since PostgreSQL 9.0 every database has plpgsql already.
						LogSessions.Database?.LogMessage("plpgsql: " + e.MessageText);
					}
					using (var transaction = connection.BeginTransaction())
					{
						connection.Execute(CreateDatabaseQueries.BuildDatabase());
						connection.Execute(CreateDatabaseQueries.PostBuild());
						transaction.Commit();
					}
				}
			});
		}
	}
}
