using System;
using System.Threading.Tasks;
using Common;
using Npgsql;
using ZenreVex.Common;
using ZenreVex.Database.Queries;
using ZenreVex.Helpers.Database;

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
		/// LoadAsync, then the configured database is created when its server has none, for a custom
		/// server as for the bundled one. False (logged) when the server or the database can't be
		/// reached or made, or when a custom server's database was not built by the program (the
		/// bundled one's is rebuilt by the Loader).
		/// </summary>
		public static async Task<bool> TryLoadAsync(ILoadStatusObserver observer)
		{
			try
			{
				ConfigDbServer config = ConfigDbServer.I;
				await LoadAsync(observer);
				await CreateDatabaseIfNotExists(config.DatabaseName, config.ServerConnection, observer);
				if (config.IsUsingCustomServer && !await Task.Run(() => DatabaseService.IsBuilt(config.ServerConnection, config.DatabaseName)))
					throw new InvalidOperationException($"The database {config.DatabaseName} was not built by the program");
				return true;
			}
			catch (Exception e)
			{
				LogSessions.Database?.LogException("The database can't be opened or made", e);
				return false;
			}
		}

		/// <summary>
		/// The database dialog on the configured server and database (at start or from the settings);
		/// the chosen ones become the custom server, saved. At start they are used at once; from the
		/// settings only the saved file changes, so the running program (whose connection provider is
		/// ConfigDbServer.I) keeps its database until the next start. False when the dialog is cancelled.
		/// </summary>
		public static bool ChooseCustomServer(IDatabaseDialogService databaseDialogService, bool isStartupDialog)
		{
			ConfigDbServer config = ConfigDbServer.I;
			DatabaseDialogResult result = databaseDialogService.ShowDialog(config.ServerConnection, DatabaseTypes.H2N3, config.DatabaseName, isStartupDialog, true);
			if (result == null)
				return false;
			(isStartupDialog ? config : new ConfigDbServer().Load()).SetCustomServer(result.ServerConnection, result.DatabaseName).Save();
			return true;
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
