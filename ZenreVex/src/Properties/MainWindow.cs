namespace ZenreVex.Properties
{
    /// <summary>The "MainWindow" string resources (English).</summary>
    public static class MainWindow
    {
        /// <summary>
        /// Callers refer to these by property name. Renaming one changes every caller, while the
        /// text itself can change freely.
        /// </summary>
        public static string AreYouSureYouWantCloseApp => "Are you sure you want to close the application?";
        public static string CopyJustNumbers => "Copy just numbers";
        public static string CopyOneCellOneWeight => "Copy: one cell, one weight";
        public static string CopyOneColorOneWeight => "Copy: one color, one weight";
        public static string CopyOneColorOneWeightCrev => "Copy: one color, one weight (CREV)";
        public static string DownloadingRequiredUpdate => "Downloading the required update...";
        /// <summary>
        /// Duplicates, Hands and HandsPerSecond are lower-case unit words placed after a count.
        /// </summary>
        public static string Duplicates => "duplicates";
        public static string Hands => "hands";
        public static string HandsPerSecond => "hands/s";
        public static string MarkHand => "Mark hand";
        public static string UnmarkHand => "Unmark hand";
        public static string UnsupportedVersion => "This version is no longer supported.";
    }
}
