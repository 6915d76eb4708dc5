using System;
using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.RangeResearch;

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

        /// <summary>The player the view is for (HUD), when one player is meant.</summary>
        public NicknameRoom? Player;
        public NicknameRoom HeroPlayer;
        /// <summary>The key statistics are read under; PlayerAliasKeyBuf keeps an alias key while table statistics mode narrows it to one player.</summary>
        public PlayerAliasKey? PlayerAliasKey;
        public PlayerAliasKey? PlayerAliasKeyBuf;
        public PopupProfile PopupProfile;
        /// <summary>The statistics of the current table (table statistics mode).</summary>
        public PlayerStatisticsData TablePsd;
        public List<NoteGroup> NoteGroups;
        public RangeReport RangeReseachReport;
        public Filter RangeResearchReportCustomFilter;

        public FiltersDataChangedEventAggregator FilterStatDataEventAggregator;
        public DisplayDataChangedEventAggregator DisplayDataEventAggregator;
        public PlayerBadgeActivatedEventAggregator BadgeActivatedEventAggregator;
        public PlayerBadgeDeactivatedEventAggregator BadgeDeactivatedEventAggregator;
        public ExpressionStatChangedEventAggregator ExpressionEventAggregator;
        /// <summary>The HUD's stack changes (the stack cells follow them as the hand goes on).</summary>
        public PlayerStacksizeDataChangedEventAggregator PlayerStacksizeDataChangedEventAggregator;

        /// <summary>Content of a pack is shown only when the licence lists the pack as purchased.</summary>
        public bool IsPackPurchased(string packId) => packId != null && PacksProvider.PurchasedPacksIds.Contains(packId);

        public StatisticsViewContext WithPlayer(NicknameRoom player)
        {
            Player = player;
            return this;
        }

        public StatisticsViewContext TableStatsMode(bool isTableStatsMode)
        {
            IsTableStatsMode = isTableStatsMode;
            return this;
        }

        public StatisticsViewContext Clone() => (StatisticsViewContext)MemberwiseClone();

        public StatisticsViewContext Clone(Action<StatisticsViewContext> change)
        {
            var clone = Clone();
            change(clone);
            return clone;
        }
    }
}
