using Common;
using ZenreVex.Database;

namespace ZenreVex.Helpers.Database
{
	public interface IDatabaseDialogService
	{
		/// <summary>
		/// Lets the user choose a server and a database of one of the allowed kinds; null on cancel.
		/// </summary>
		DatabaseDialogResult ShowDialog(ServerConnection initialServerConnection, DatabaseTypes allowedDatabaseTypes, string initialDatabase, bool isStartupDialog, bool allowCreateDatabse, IDatabaseFilter iDatabaseFilter = null);
	}
}
