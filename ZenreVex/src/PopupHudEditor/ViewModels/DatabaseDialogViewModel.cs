using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Database;
using ZenreVex.Helpers.Database;

namespace ZenreVex.PopupHudEditor.ViewModels
{
	/// <summary>
	/// The database dialog: a server's logon, its databases (as the filter allows) and the kind of
	/// the chosen one. OK checks that the database exists, creating this program's kind when allowed.
	/// </summary>
	public class DatabaseDialogViewModel : ObservableObject
	{
		private readonly IDatabaseFilter databaseFilter;
		private List<string> databases = new List<string>();
		private string errorText;

		public DatabaseDialogViewModel(ServerConnection initialServerConnection, string initialDatabase, DatabaseTypes allowedDatabaseTypes, bool allowCreateDatabase, bool isStartupDialog, IDatabaseFilter databaseFilter)
		{
			this.databaseFilter = databaseFilter;
			// Missing connection values fall back to a local PostgreSQL server on port 5432 with
			// the postgres user. The password stays null.
			Host = initialServerConnection?.Host ?? "localhost";
			Port = initialServerConnection?.Port ?? 5432;
			User = initialServerConnection?.User ?? "postgres";
			Password = initialServerConnection?.Password;
			DatabaseName = initialDatabase;
			// Every enum value whose flags are all set in allowedDatabaseTypes is offered, and a
			// zero-valued member always passes HasFlag. If the list is empty, SelectedDatabaseType
			// is the enum default.
			DatabaseTypes = Enum.GetValues(typeof(DatabaseTypes)).Cast<DatabaseTypes>().Where(t => allowedDatabaseTypes.HasFlag(t)).ToList();
			SelectedDatabaseType = DatabaseTypes.FirstOrDefault();
			AllowCreateDatabase = allowCreateDatabase;
			IsStartupDialog = isStartupDialog;
			RefreshCommand = new RelayCommand(RefreshExecute);
			// OK stays disabled while the name is null, empty or whitespace.
			OkCommand = new RelayCommand(OkExecute, () => !string.IsNullOrWhiteSpace(DatabaseName));
			CancelCommand = new RelayCommand(() => DialogCanceled?.Invoke());
		}

		public event Action DialogSuccess;
		public event Action DialogCanceled;

		public string Host { get; set; }
		public int Port { get; set; }
		public string User { get; set; }
		public string Password { get; set; }
		public string DatabaseName { get; set; }
		public List<DatabaseTypes> DatabaseTypes { get; }
		public DatabaseTypes SelectedDatabaseType { get; set; }
		public bool AllowCreateDatabase { get; }
		public bool IsStartupDialog { get; }
		public DatabaseDialogResult DialogResult { get; private set; }
		public ICommand RefreshCommand { get; }
		public ICommand OkCommand { get; }
		public ICommand CancelCommand { get; }

		public List<string> Databases
		{
			get => databases;
			private set { databases = value; RaisePropertyChanged(); }
		}

		public string ErrorText
		{
			get => errorText;
			private set { errorText = value; RaisePropertyChanged(); }
		}

		/// <summary>
		/// A new object is built on every read from the current fields, so edits in the dialog
		/// reach the next Refresh or OK.
		/// </summary>
		private ServerConnection ServerConnection => new ServerConnection { Host = Host, Port = Port, User = User, Password = Password };

		private void RefreshExecute()
		{
			ServerConnection serverConnection = ServerConnection;
			try
			{
				// A null filter lets every database through. On failure the previous list stays
				// and the innermost exception's message is shown.
				Databases = PgDatabaseHelper.GetDatabaseNames(serverConnection).Where(name => databaseFilter == null || databaseFilter.Accepts(serverConnection, name)).ToList();
				ErrorText = null;
			}
			catch (Exception e)
			{
				ErrorText = e.GetBaseException().Message;
			}
		}

		private void OkExecute()
		{
			ServerConnection serverConnection = ServerConnection;
			try
			{
				if (!PgDatabaseHelper.DatabaseExists(DatabaseName, serverConnection))
				{
					// Only the H2N3 type may be created from here, and only when creation is
					// allowed.
					if (!AllowCreateDatabase || SelectedDatabaseType != Database.DatabaseTypes.H2N3)
					{
						ErrorText = "The database does not exist.";
						return;
					}
					// This blocks until creation ends. Wait wraps failures in an
					// AggregateException, which GetBaseException unwraps below.
					DatabaseLoader.CreateDatabaseIfNotExists(DatabaseName, serverConnection, null).Wait();
				}
			}
			catch (Exception e)
			{
				ErrorText = e.GetBaseException().Message;
				return;
			}
			// Reached only when the database already existed or has just been created.
			DialogResult = new DatabaseDialogResult { ServerConnection = serverConnection, DatabaseName = DatabaseName, DatabaseType = SelectedDatabaseType };
			DialogSuccess?.Invoke();
		}
	}
}
