using Common;
using ZenreVex.Database;

namespace ZenreVex.Helpers.Database
{
	/// <summary>
	/// The server, database and database kind chosen in the database dialog.
	/// </summary>
	public class DatabaseDialogResult
	{
		public ServerConnection ServerConnection;
		public string DatabaseName;
		public DatabaseTypes DatabaseType;
	}
}
