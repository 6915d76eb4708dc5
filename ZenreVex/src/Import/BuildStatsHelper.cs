/*
 * Folds imported poker hands into per-player statistics records kept in PsdCache, and for hero
 * hands also into each villain's statistics against that hero. HandleHand checks the license and
 * skips play-money hands when configured. It builds per-player filter data, then calls
 * UpdateInBothCaches for each player record and for any already-cached integrated alias records.
 * UpdateInBothCaches applies filter, report, cash and tournament updates under a lock on the
 * record. HandleHand also tracks the highest imported hand id, which SaveProgress checks before
 * adding HandsBuiltCount to the database counter and clearing it.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Management;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using Common;
using Common.Annotations;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Poker;
using ClientServerCommon;
using ZenreVex.DataView;
using ZenreVex.ParseAndProcess;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

// ReSharper disable All
namespace ZenreVex.Import
{
    public class BuildStatsHelper
    {
        /// <summary>
        /// Словарь StatisticsData для игроков. Ключ - PlayerNickname+PlayerRoom, значение PlayerStatisticsData
        /// </summary>
        public readonly PsdCache PsdCache;

        private readonly BuildStatsDataHelper _buildStatsDataHelper;
        private readonly PreparedFiltersRepository _filtersHelper;
        private readonly PlayersBaseStatsRepository _playersBaseStatsRepository;
        private readonly TournamentInfoRepository _tournamentInfoRepository;
        private readonly ProcessedSummariesProvider _processedSummariesProvider;
        private readonly HeroIdProvider _heroIdProvider;
        private readonly AliasPsdCache _aliasPsdCache;

        /// <summary>
        /// Максимальный id, импортированной руки за присланную порцию хендов
        /// </summary>
        public int MaxImportedHandId;

        public int HandsBuiltCount;

        /// <summary>
        /// Repositories come from Workflow, but the HeroIdProvider is created per instance. The
        /// same provider goes into BuildStatsDataHelper, so the data helper and UpdateInBothCaches
        /// share one hero-id source.
        /// </summary>
        public BuildStatsHelper()
        {
            PsdCache = Workflow.Get<PsdCache>();
            _filtersHelper = Workflow.Get<PreparedFiltersRepository>();
            _playersBaseStatsRepository = Workflow.Get<PlayersBaseStatsRepository>();
            _tournamentInfoRepository = Workflow.Get<TournamentInfoRepository>();
            _processedSummariesProvider = Workflow.Get<ProcessedSummariesProvider>();
            _aliasPsdCache = Workflow.Get<AliasPsdCache>();
            _heroIdProvider = new HeroIdProvider();
            _buildStatsDataHelper = new BuildStatsDataHelper(_heroIdProvider, PsdCache);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleHand(Hand hand, bool updateCachedDatas = false, bool markPsdAsChangedByAutoImport = false)
        {
            try
            {
                // The license result gates both the statistics update and the tournament import
                // below. The hand id and hero name are recorded even when the license check fails.
                var validLicense = CheckLicense(hand);
                if (validLicense)
                {
                    // Play-money hands are skipped only when the config option to exclude them is
                    // on; any other currency always passes.
                    if (hand.Currency != Currencies.PlayMoney || !ConfigStatsBuilding.I.ExcludePlayMoneyHandsFromStats)
                    {
                        var filters = _filtersHelper.GetFiltersGraphToImport(hand.GameType);
                        var handGroups = _filtersHelper.GetFilterGroupsToImport(hand.GameType);
                        var datas = _buildStatsDataHelper.GetBuildStatsHandData(hand, handGroups, filters);
                        // A null result means nothing is built for this hand, but the hand id and
                        // hero name steps below still run.
                        if (datas != null)
                            foreach (var playerData in datas.PlayerDatas)
                            {
                                UpdateInBothCaches(PsdCache.GetItem(playerData.Player), playerData, hand, updateCachedDatas, markPsdAsChangedByAutoImport);
                                // Alias records are refreshed only when cached data is being
                                // updated, and only for aliases whose record is already cached;
                                // none are created here. They pass useF2P false, so only the real
                                // player record feeds villains' hero-specific stats.
                                if (updateCachedDatas)
                                {
                                    var playerAliases = AliasHelper.IntegratedAliasesContaining(playerData.Player)
                                        .Where(a => _aliasPsdCache.IsCached(a.Id));

                                    foreach (var playerAlias in playerAliases)
                                        UpdateInBothCaches(_aliasPsdCache.GetAliasPsd(playerAlias.Id), playerData, hand, updateCachedDatas, markPsdAsChangedByAutoImport, useF2P: false);
                                }
                            }
                    }
                }

                // Only grows, so out-of-order hands never lower it; SaveProgress treats zero as no
                // hands imported.
                MaxImportedHandId = Math.Max(MaxImportedHandId, hand.IdInDatabase);

                // A hero name not yet known for this room is stored and the config is saved at
                // once, per hand that brings a new name.
                if (hand.Heroname != null)
                    if (!ConfigHeronames.I.IsHero(hand.Heroname, hand.Room))
                    {
                        ConfigHeronames.I.SetHeroname(hand.Room, hand.Heroname);
                        ConfigHeronames.I.Save();
                    }

                if (hand.IsTourney && validLicense)
                {
                    _tournamentInfoRepository.ImportHand(hand);
                }
            }
            catch (Exception e)
            {
                // The hand is wrapped with the caught exception, logged through the
                // unique-exception logger, and the wrapper is rethrown, so callers never see the
                // raw exception type.
                var ex = new HandHandlingException(hand, e);
                LogSessions.Import.LogExceptionUnique("in BuildStratsHelper.Handlehand", ex);
                throw ex;
            }
        }

        /// <summary>
        /// The first block updates the given record. For the configured hero's own record, the
        /// second block also writes the hero's filter data into each villain's hero-specific stats,
        /// keyed by hero id and game type option.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateInBothCaches(PlayerStatisticsData psd, PlayerCheckData playerData, Hand hand, bool updateCachedDatas, bool markPsdAsChangedByAutoImport, bool useF2P = true)
        {
            // The lock guards only this player's record. The villain records below take their own
            // lock, and PsdCache returns them without any lock taken here.
            lock (psd)
            {
                // Filter data is applied first; report, cash and tournament updates follow and all
                // use the player found by nickname in the hand.
                UpdateFiltersData(psd, playerData, hand, updateCachedDatas);
                if (markPsdAsChangedByAutoImport)
                    psd.IsChangedByAutoImport = true;

                var player = hand.FindPlayer(playerData.Player.Nickname);
                UpdateReportHandData(psd, player, hand, _playersBaseStatsRepository);
                UpdateCashWinData(psd, player, hand);
                UpdateTournamentWinnings(psd, player, hand);

                // The change event is raised only when caching is on and at least one filter
                // produced data, carrying the changed filter ids for subscribers.
                if (updateCachedDatas && playerData.FilterDatas.Count > 0)
                    Workflow.EventAggregator.GetEvent<PsdChanged>().Publish(new PsdChangedEventArgs
                    {
                        GameTypeOption = hand.GameTypeOption,
                        Psd = psd,
                        PlayerAliasKey = psd.PlayerAliasKey,
                        ChangedFiltersIds = playerData.FilterDatas.Keys.ToList(),
                        GameType = hand.GameType,
                        Hand = hand,
                        PlayerCheckData = playerData
                    });
            }

            // Leaves early for alias records (useF2P false) and for every player who is not the
            // configured hero, including hands with no configured hero.
            if (!useF2P || playerData.Player.Nickname != hand.HeroPlayerByConfig?.Nickname)
                return;

            var heroId = _heroIdProvider.GetHeroId(hand.HeroPlayerByConfig.ToNicknameRoom(hand.Room));
            // Every seated player except the hero counts as a villain, whether or not they played
            // against the hero.
            var villainNicknames = hand.Players.Select(p => p.Nickname).NotEqual(hand.HeroPlayerByConfig.Nickname);

            foreach (var villainNickname in villainNicknames)
            {
                var villainPsd = PsdCache.GetItem(villainNickname.ToNicknameRoom(hand.Room));
                lock (villainPsd)
                {
                // Only filter entries whose hit case marks an opportunity are copied to the
                // villain side.
                foreach (var data in playerData.FilterDatas.Where(x => x.Value.HitCaseOpp.Opp))
                {
                    var heroStat = villainPsd.GetHerosFilterStatDataOrCreate(data.Key, hand.GameTypeOption.Id, heroId);
                    // IsVsHero is recomputed for each villain on the same data object: true when
                    // there is a hit action and this villain either made the previous non-fold
                    // action or was still in the hand. For example, if villain A bet and the hero
                    // raised, it is true for A and false for a villain who had already folded.
                    villainPsd.UpdateFilterStat(heroStat, data.Value.Do(x => x.IsVsHero = x.HitedAction != null
                        && (x.HitedAction.PreviousNonFoldAction?.Nickname == villainNickname || x.HitedAction.VillainsLeftInHand.Contains(villainNickname))));
                    if (updateCachedDatas)
                        villainPsd.UpdateCachedHerosFilterStatData(data.Key, hand.GameTypeOption.Id, heroId, data.Value);
                }

                // Counts the hand and the hero's result in big blinds against this villain:
                // AmountWon 5 with BBAmount 0.5 adds 10.
                villainPsd.GetHerosGameTypeDateOrCreate(hand.GameTypeOption.Id, heroId).IncrementHandsCount().IncrementAmountWon(playerData.AmountWon / hand.BBAmount);
                }
            }
        }

        /// <summary>
        /// Shared by all instances. Each value is kept after its first non-null decryption; while
        /// it stays null, every call asks the provider again.
        /// </summary>
        private static ClientServerCommon.TrialInfo trialInfo;
        private static ClientServerCommon.SubscriptionInfo subscrInfo;

        /// <summary>
        /// проверяет лицензию для руки
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool CheckLicense(Hand hand)
        {
            var decryptor = Workflow.Get<IEncryptedMessageSender>().Decryptor;
            // PokerMaster hands use their own license answer and are decrypted on each call, with
            // no static caching.
            if (hand.Room == Rooms.PokerMaster)
            {
                return PokerMasterLicenseProvider.HitsLicense(hand, PokerMasterLicenseProvider.PokerMasterLicenseAnswer?.PokerMasterSubscriptionInfo(decryptor), PokerMasterLicenseProvider.PokerMasterLicenseAnswer?.TrialInfo(decryptor));
            }
            return LicenseProvider.Hits(hand, trialInfo ?? (trialInfo = LicenseProvider.TrialInfoAnswer?.TrialInfo(decryptor)), subscrInfo ?? (subscrInfo = LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(decryptor)));
        }

        private static object SaveLocker = new object();
        
        /// <summary>
        /// Each filter entry updates the stat found by its short id and the hand's game type
        /// option. The game-type hand count and the won amount in big blinds follow, and
        /// TotalHandsCount grows by one per call.
        /// </summary>
        public static void UpdateFiltersData(PlayerStatisticsData psd, PlayerCheckData playerData, Hand hand, bool updateCachedDatas)
        {
            foreach (var data in playerData.FilterDatas)
            {
                var groupStat = psd.GetFilterStatDataOrCreateByShortId(data.Value.FilterShortId, hand.GameTypeOption.Id);
                psd.UpdateFilterStat(groupStat, data.Value);
                if (updateCachedDatas)
                    psd.UpdateCachedFilterStatData(data.Value.FilterShortId, hand.GameTypeOption.Id, data.Value);
            }

            // Won amount is stored in big blinds: AmountWon -3 with BBAmount 1.5 adds -2.
            psd.GetGameTypeDateOrCreate(hand.GameTypeOption.Id).IncrementHandsCount().IncrementAmountWon(playerData.AmountWon / hand.BBAmount);

            psd.TotalHandsCount++;
        }

        public static void UpdateReportHandData(PlayerStatisticsData psd, PlayerInHand player, Hand hand, PlayersBaseStatsRepository baseStatsRepository)
        {
            // Adds one report entry per call, built from the hand, the player and the hand's
            // database id.
            psd.Add(ReportHandData.FromHand(hand, player, hand.IdInDatabase, baseStatsRepository));
        }

        public static void UpdateCashWinData(PlayerStatisticsData psd, PlayerInHand player, Hand hand)
        {
            // Only cash hands count here. Money values go to the main currency, and all-in EV adds
            // AllInEvDiff to the real result: won -10 with diff +4 gives -6, or -3 BB at BBAmount
            // 2.
            if (!hand.IsTourney)
                psd.IncrementCashWinData(new PlayerStatisticsWinData
                {
                    NetWon = player.AmountWonInHand.ConvertCurrencies(hand.Currency, ConfigCurrencies.I.MainCurrency),
                    AllinEv = (player.AmountWonInHand + player.AllInEvDiff).ConvertCurrencies(hand.Currency, ConfigCurrencies.I.MainCurrency),
                    NetWonInBB = player.AmountWonInHand / hand.BBAmount,
                    AllinEvInBB = (player.AmountWonInHand + player.AllInEvDiff) / hand.BBAmount,
                    NetWonFromHero = player.AmountWonFromHero.ConvertCurrencies(hand.Currency, ConfigCurrencies.I.MainCurrency),
                    HandsCount = 1
                });
        }

        /// <summary>
        /// Tournament hands always add one to the hand count and refresh summary hands and dates.
        /// Rebuys and finishing prize or place come from hands only while the tournament's summary
        /// is not yet built; bounties are added in both cases.
        /// </summary>
        public void UpdateTournamentWinnings(PlayerStatisticsData psd, PlayerInHand player, Hand hand)
        {
            if (hand.IsTourney)
            {
                psd.WinnningsSummary.TournamentsWinData.HandsCount += 1;

                if (!_processedSummariesProvider.IsSummaryBuilt(hand.TournamentInfo.TournamentId))
                {
                    if (player.TournamentInfo.DidRebuy)
                    {
                        psd.TournamentSummaries.IncrementRebuys(hand.TournamentInfo.TournamentId, player.TournamentInfo.RebuysCount);
                        psd.WinnningsSummary.TournamentsWinData.OnDidRebuy(player.TournamentInfo.RebuyAmount, player.TournamentInfo.RebuysCount);
                    }

                    if (player.TournamentInfo.Bounty > 0)
                    {
                        psd.WinnningsSummary.TournamentsWinData.AddBounty(player.TournamentInfo.Bounty, hand.TournamentInfo.BuyInWithRake);
                        psd.TournamentSummaries.UpdateSummary(hand.TournamentInfo.TournamentId, 0, 0, player.TournamentInfo.Bounty);
                    }

                    if (player.TournamentInfo.LeftTournament)
                    {
                        // Points tournaments pass a zero buy-in, so only the prize counts toward
                        // their result.
                        psd.WinnningsSummary.TournamentsWinData.OnFinishedTournament(player.TournamentInfo.Prize, hand.TournamentInfo.Currency == Currencies.Points ? 0 : hand.TournamentInfo.BuyInWithRake);
                        psd.TournamentSummaries.UpdateSummary(hand.TournamentInfo.TournamentId, player.TournamentInfo.Prize, player.TournamentInfo.Place, 0);
                    }
                }
                else
                {
                    if (player.TournamentInfo.Bounty > 0)
                    {
                        psd.WinnningsSummary.TournamentsWinData.AddBounty(player.TournamentInfo.Bounty, hand.TournamentInfo.BuyInWithRake);
                        psd.TournamentSummaries.UpdateSummary(hand.TournamentInfo.TournamentId, 0, 0, player.TournamentInfo.Bounty);
                    }
                }

                // Runs for every tournament hand, whichever branch above was taken.
                psd.TournamentSummaries.UpdateHandsCountAndDates(hand);
            }
        }

        /// <summary>
        /// Сохраняет прогресс импорта, сохраняя значения в бд
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveProgress()
        {
            // The database counter grows only if a hand with a positive id was handled;
            // HandsBuiltCount is cleared either way, so a later call does not add the same count
            // twice.
            if (MaxImportedHandId > 0)
                DatabaseService.IncrementValue(DatabaseService.BuiltHandsCountKey, HandsBuiltCount);
            HandsBuiltCount = 0;
        }
    }
}
