using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A tournament as the database knows it, from its hands and summary.
    /// </summary>
    public class TournamentInfo
    {
        public long Id;
        public Rooms Room;
        public string UniqueTournamentName;
        /// <summary>Null when the hands don't tell a multi-table tournament from a sit-and-go.</summary>
        public bool? IsMtt;
        /// <summary>The buy-in with the rake; null when unknown.</summary>
        public double? BuyIn;
        public double? Rake;
        public Currencies Currency;
        public bool HasBounty;
        public bool IsDoubleOrNothing;
        public bool IsOmaha;
        public bool IsLimit;
        public int TableSize;
        public int TotalPlayers;
        public double? InitialStacksizeInBb;
    }
}
