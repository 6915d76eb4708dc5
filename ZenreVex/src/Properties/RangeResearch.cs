namespace ZenreVex.Properties
{
    /// <summary>The "RangeResearch" string resources (English).</summary>
    public static class RangeResearch
    {
        /// <summary>
        /// Built, HandsProcessed and the Players labels caption progress counts. The Msg strings
        /// are full sentences.
        /// </summary>
        public static string Built => "Built";
        public static string EmptyDatabaseMsg => "The database is empty.";
        public static string HandsProcessed => "Hands processed";
        public static string PlayersFound => "Players found";
        public static string PlayersLoaded => "Players loaded";
        public static string VerifyExpressoinMsg => "Check the expression.";
    }
}
