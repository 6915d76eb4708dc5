/*
 * Holds one static flags value combining five database types; it is set once, when the class is
 * first used.
 */
using ZenreVex.Config;

namespace ZenreVex.Database
{
	public static class DatabaseTypesExtensions
	{
		public static DatabaseTypes AllDatabaseTypes;

		static DatabaseTypesExtensions()
		{
			AllDatabaseTypes = DatabaseTypes.HM1 | DatabaseTypes.HM2 | DatabaseTypes.PT4 | DatabaseTypes.H2N2 | DatabaseTypes.H2N3;
		}
	}
}
