using Common;

namespace ZenreVex.Helpers.Database
{
	/// <summary>
	/// Chooses which databases of a server the database dialog offers.
	/// </summary>
	public interface IDatabaseFilter
	{
		bool Accepts(ServerConnection serverConnection, string databaseName);
	}
}
