namespace ZenreVex.DataView
{
    /// <summary>
    /// Where and how statistics are being shown (HUD, popup, report, ...). This half holds the flags;
    /// the members that refer to the HUD's own types come with the HUD.
    /// </summary>
    public partial class StatisticsViewContext
    {
        public bool IsHud;
        public bool IsHudOnHero;
        public bool IsMainPopup;
        public bool IsAssignedPopup;
        public bool IsInnerPopup;
        public bool IsStatsPopup;
        public bool IsTableStatsMode;
        public bool IsAnonimousTable;
        public bool IsLive;
        public bool IsReplayer;
        public bool IsDynamicHudEnabled;
        public bool IsOpenedFromPlayersList;
        public bool IsRangeResearchReport;
        public bool IsRangeResearchSingleStatReport;
        public bool IsHerosStatisticsMode;
        /// <summary>Limited access: a summary of the data is shown instead of the data.</summary>
        public bool IsRestrictionsApplied;
        public bool IsPreflopChartsRestricted;
        public bool IsStatisticsProhibited;

        /// <summary>The hero whose statistics against the player are shown; 0 for all heroes.</summary>
        public byte HeroId;

        public bool IsHerosStatistics => IsHerosStatisticsMode;

        public StatisticsViewContext TableStatsMode(bool isTableStatsMode)
        {
            IsTableStatsMode = isTableStatsMode;
            return this;
        }

        public StatisticsViewContext Clone() => (StatisticsViewContext)MemberwiseClone();
    }
}
