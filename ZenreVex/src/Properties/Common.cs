namespace ZenreVex.Properties
{
    /// <summary>The "Common" string resources (English).</summary>
    public class Common
    {
        /// <summary>
        /// Each property returns the same English literal on every read. Nothing here depends on
        /// the current culture.
        /// </summary>
        public static string Active => "Active";
        /// <summary>
        /// All and AtLeastOne are lower case, unlike the titles around them, so they can sit inside
        /// a longer phrase.
        /// </summary>
        public static string All => "all";
        public static string AllTime => "All time";
        public static string AreYouSure => "Are you sure?";
        public static string AtLeastOne => "at least one";
        public static string Dynamic => "Dynamic";
        public static string HandDetails => "Hand details";
        public static string HoursAbbreviation => "h";
        public static string Initial => "Initial";
        public static string LastMonth => "Last month";
        public static string MinutesAbbreviation => "min";
        public static string Not => "Not";
        public static string Reports => "Reports";
        public static string SixMonths => "Six months";
        public static string Stat => "Stat";
        public static string ThreeMonths => "Three months";
    }
}
