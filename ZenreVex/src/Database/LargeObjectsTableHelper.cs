using Common;

namespace ZenreVex.Database
{
	/// <summary>
	/// The large_objects table: named binary values that the schema has no table for, kept out of line.
	/// </summary>
	public static class LargeObjectsTableHelper
	{
		public static void CreateTableIfNotExists()
		{
			using (var connection = ConnectionProvider.Open())
				connection.Execute(@"CREATE TABLE IF NOT EXISTS large_objects (name text PRIMARY KEY, data bytea);
					ALTER TABLE large_objects ALTER COLUMN data SET STORAGE EXTERNAL;");
		}

		/// <summary>
		/// The value saved under the name, null when there is none.
		/// </summary>
		public static byte[] Load(string name)
		{
			using (var connection = ConnectionProvider.Open())
				return (byte[])connection.Scalar("SELECT data FROM large_objects WHERE name = @p0", name);
		}

		public static void Save(string name, byte[] data)
		{
			using (var connection = ConnectionProvider.Open())
				connection.Execute("INSERT INTO large_objects (name, data) VALUES (@p0, @p1) ON CONFLICT (name) DO UPDATE SET data = EXCLUDED.data", name, data);
		}
	}
}
