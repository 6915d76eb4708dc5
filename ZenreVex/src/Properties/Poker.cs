namespace ZenreVex.Properties
{
    /// <summary>The "Poker" string resources (English).</summary>
    public static class Poker
    {
        public static string BigBlindSize => "Big blind size";
        public static string BlindPostersOutOfQueue => "Blinds posted out of queue";
        public static string BuyIn => "Buy-in";
        public static string CopyHandHistory => "Copy hand history";
        /// <summary>
        /// The label names minutes, so any value shown with it must be in minutes.
        /// </summary>
        public static string CurrentSessionLengthMinutes => "Current session length (minutes)";
        public static string DateTimeHourPlayed => "Hour played";
        public static string DistanceToFish => "Distance to fish";
        /// <summary>
        /// Lower case, so it can sit inside a longer phrase.
        /// </summary>
        public static string FirstRaiserPositionLower => "first raiser position";
        public static string FishCount => "Fish count";
        public static string FishVpip => "Fish VPIP";
        public static string HandHistory => "Hand history";
        public static string HasBounty => "Has bounty";
        /// <summary>
        /// Holdem and IsHoldem, like Omaha and IsOmaha, have the same text but are separate
        /// strings. Rewording one does not change the other.
        /// </summary>
        public static string Holdem => "Hold'em";
        public static string InitialTrnyStacksizeInBb => "Initial tournament stack (BB)";
        public static string IsCap => "Cap";
        public static string IsHoldem => "Hold'em";
        public static string IsInPositionFlop => "In position on flop";
        public static string IsLimit => "Limit";
        public static string IsNoLimit => "No limit";
        public static string IsOmaha => "Omaha";
        public static string IsOutOfPositionOnFlop => "Out of position on flop";
        public static string IsPotLimit => "Pot limit";
        /// <summary>
        /// This reads "Zoom", while PopupHudEditor.IsZoom reads "Zoom table". They are separate
        /// strings.
        /// </summary>
        public static string IsZoom => "Zoom";
        public static string Omaha => "Omaha";
        public static string Opportunities => "Opportunities";
        public static string PlayersInHand => "Players in hand";
        public static string Position => "Position";
        public static string Positions => "Positions";
        public static string Rebuys => "Rebuys";
        public static string RegularTable => "Regular table";
        public static string Room => "Room";
        public static string Rooms => "Rooms";
        public static string TableSize => "Table size";
        public static string TotalPlayerInTrny => "Players in tournament";
        public static string UnknownBuyin => "Unknown buy-in";
        public static string WentToShowdown => "Went to showdown";
        public static string WonHand => "Won hand";
    }
}
