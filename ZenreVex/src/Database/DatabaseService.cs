using System;
using System.Globalization;
using Common;
using ZenreVex.Database.Queries;

namespace ZenreVex.Database
{
	/// <summary>
	/// Whole-database facts: whether a database is built, its schema update, and the counters, flags
	/// and dates kept in key_value (seeded by CreateDatabaseQueries.PostBuild).
	/// </summary>
	public static class DatabaseService
	{
		public const string BuiltHandsCountKey = "built_hands_count";
		public const string IsHandHistoryConsistentKey = "is_handhistory_consistent";
		public const string MinDatePlayedKey = "min_date_played";
		public const string MaxDatePlayedKey = "max_date_played";
		public const string DbVersionKey = "dbversion";
		public const string ImportNumberKey = "import_nmb";
		public const string HhCountKey = "hh_count";
		public const string LastBuiltHandIdKey = "hh_id_of_last_built_hand";
		public const string TournamentSummariesCountKey = "tournament_summaries_count";
		private const string DateFormat = "yyyy-MM-dd HH:mm:ss";

		/// <summary>
		/// True when the database has its key_value table with the dbversion row, which PostBuild
		/// writes as the last step of creating it.
		/// </summary>
		public static bool IsBuilt(ServerConnection serverConnection, string databaseName)
		{
			using (var connection = serverConnection.Open(databaseName))
				return (bool)connection.Scalar("SELECT to_regclass('key_value') IS NOT NULL") &&
				       connection.Scalar("SELECT value FROM key_value WHERE key = @p0", DbVersionKey) != null;
		}

		public static void UpdateDatabase()
		{
			CreateDatabaseQueries.UpdateDatabase();
		}

		/// <summary>
		/// The hands stored, as the imports count them in hh_count.
		/// </summary>
		public static int GetHandsCount()
		{
			return GetIntValue(HhCountKey);
		}

		public static int GetBuiltHandsCount()
		{
			return GetIntValue(BuiltHandsCountKey);
		}

		public static int GetIntValue(string key)
		{
			return int.Parse(GetValue(key), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Adds to a numeric key_value entry in one statement, so concurrent increments are not lost.
		/// </summary>
		public static void IncrementValue(string key, int value)
		{
			using (var connection = ConnectionProvider.Open())
				connection.Execute("UPDATE key_value SET value = (value::bigint + @p1)::text WHERE key = @p0", key, value);
		}

		/// <summary>
		/// False while a manual import is writing hands.
		/// </summary>
		public static bool IsHandHistoryConstistent
		{
			get => GetValue(IsHandHistoryConsistentKey) == "1";
			set => SetValue(IsHandHistoryConsistentKey, value ? "1" : "0");
		}

		/// <summary>
		/// DateTime.MaxValue while no hand is imported.
		/// </summary>
		public static DateTime MinDatePlayed
		{
			get => GetDate(MinDatePlayedKey, DateTime.MaxValue);
			set => SetValue(MinDatePlayedKey, value.ToString(DateFormat, CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// DateTime.MinValue while no hand is imported.
		/// </summary>
		public static DateTime MaxDatePlayed
		{
			get => GetDate(MaxDatePlayedKey, DateTime.MinValue);
			set => SetValue(MaxDatePlayedKey, value.ToString(DateFormat, CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// The value of a key_value entry, null when the key is absent.
		/// </summary>
		public static string GetValue(string key)
		{
			using (var connection = ConnectionProvider.Open())
				return (string)connection.Scalar("SELECT value FROM key_value WHERE key = @p0", key);
		}

		/// <summary>
		/// Sets a key_value entry, adding it when absent.
		/// </summary>
		public static void SetValue(string key, string value)
		{
			using (var connection = ConnectionProvider.Open())
				connection.Execute("INSERT INTO key_value (key, value) VALUES (@p0, @p1) ON CONFLICT (key) DO UPDATE SET value = EXCLUDED.value", key, value);
		}

		private static DateTime GetDate(string key, DateTime noDate)
		{
			string value = GetValue(key);
			return string.IsNullOrEmpty(value) ? noDate : DateTime.ParseExact(value, DateFormat, CultureInfo.InvariantCulture);
		}
	}
}
