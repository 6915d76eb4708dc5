using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ClientServerCommon;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Database;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Statistic;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// Builds a range report on the players of the database (PlayersRepository): first it finds
    /// those whose room, alias, base stats, reg / fish flag and colour marker fit the report, then
    /// it loads their statistics in the report's game type and keeps those with hands there whose
    /// statistics satisfy the report's expression. A custom filter or custom popup report then runs
    /// the stored hands of the game type through its filters and sums the kept players' stats.
    /// </summary>
    public class RangeReportBuilder
    {
        private readonly RangeReportBuildObserver observer;

        public RangeReportBuilder(RangeReportBuildObserver observer)
        {
            this.observer = observer;
        }

        /// <summary>
        /// The data; when cancelled, what was found until then.
        /// </summary>
        public Task<RangeReportResultData> BuildReportAsync(RangeReport report, CancellationToken cancellationToken)
        {
            // LongRunning asks for a dedicated thread instead of a pool thread, because the build
            // walks every player and may walk every stored hand.
            return Task.Factory.StartNew(() => BuildReport(report, cancellationToken), TaskCreationOptions.LongRunning);
        }

        public RangeReportResultData BuildReport(RangeReport report, CancellationToken cancellationToken)
        {
            // OnCompleted runs in finally, so the observer learns that the build ended even on an
            // exception or cancellation.
            observer.OnStarted();
            try
            {
                var found = new List<NicknameRoom>();
                foreach (var player in Workflow.Get<PlayersRepository>().GetAllPlayers().Select(x => x.Player))
                {
                    // Cancelling keeps the players matched so far. The result is partial, not an
                    // error.
                    if (cancellationToken.IsCancellationRequested)
                        break;
                    bool matches = Matches(report, player);
                    observer.OnPlayerProcessed(matches);
                    if (matches)
                        found.Add(player);
                }

                // PlayersFound counts every match, including players dropped below for missing
                // stats or a failed expression.
                var data = new RangeReportResultData { PlayersFound = found.Count };
                var psdCache = Workflow.Get<PsdCache>();
                foreach (var player in found)
                {
                    if (cancellationToken.IsCancellationRequested)
                        break;
                    GameTypeStatData stats = psdCache.GetPsd(player)?.GetGameTypeDataFull(report.GameTypeOptionId);
                    // Players without statistics or hands in this game type are skipped. A blank
                    // expression keeps everyone; otherwise only a result of exactly true keeps the
                    // player.
                    if (stats == null || stats.HandsCount == 0 ||
                        !string.IsNullOrWhiteSpace(report.Expression?.Value) && !(ExpressionHelper.TryEvaluate(report.Expression, stats) is true))
                        continue;
                    data.Players.Add(new RangeReportPlayer { Nickname = player.Nickname, Room = player.Room, Hands = stats.HandsCount });
                    observer.OnPlayerLoaded();
                    // Custom reports count hands one by one while scanning the histories, so
                    // adding these totals here would count them twice.
                    if (!report.IsCustomFilterReport && !report.IsCustomPopupReport)
                        observer.OnHandsProcessed(stats.HandsCount);
                }

                if (report.IsCustomFilterReport || report.IsCustomPopupReport)
                    BuildCustomStats(report, data, cancellationToken);
                return data;
            }
            finally
            {
                observer.OnCompleted();
            }
        }

        private static bool Matches(RangeReport report, NicknameRoom player)
        {
            // A null report room matches any room.
            if (report.Room != null && player.Room != report.Room)
                return false;
            // AliasId 0 means no alias filter. An alias that does not resolve excludes every
            // player.
            if (report.AliasId != 0 && report.AliasId.GetEntity<PlayerAlias>()?.Contains(player) != true)
                return false;
            if (!report.BaseStatsRange.Contains(Workflow.Get<PlayersBaseStatsRepository>()?.Get(player.Nickname, player.Room)))
                return false;
            // Both flags or neither: regs and fish alike.
            if (report.IsReg != report.IsFish &&
                RegHelperProvider.Current.IsReg(player.Nickname, player.Room, ConfigGameTypes.I.FindGameType(report.GameTypeOptionId)) != report.IsReg)
                return false;
            // Guid.Empty means no marker filter. With no provider, or no marker set for the
            // player, the player is excluded.
            return report.ColorMarkerId == Guid.Empty ||
                   Workflow.Get<IColorMarkersProvider>()?.GetMarkerSetByUser(PlayerAliasKey.FromSinglePlayer(player))?.Id == report.ColorMarkerId;
        }

        /// <summary>
        /// Runs every stored hand of the report's game type that the licence covers through the
        /// custom filter (or the filters of the custom popup's stat cells) and sums the found
        /// players' stats by filter id, until cancelled.
        /// </summary>
        private void BuildCustomStats(RangeReport report, RangeReportResultData data, CancellationToken cancellationToken)
        {
            // A custom popup contributes each distinct filter of its filter stat cells. Cells
            // whose filter does not resolve are dropped.
            var filters = report.IsCustomFilterReport
                ? new List<Filter> { report.CustomFilter }
                : report.CustomPopup.GetAllCells().Select(x => x.Content).OfType<StatCellContent<Filter>>()
                    .Select(x => x.EntityId.GetEntity<Filter>()).Where(x => x != null).Distinct().ToList();
            // Checks get 1-based ids in list order; for example, three filters get 1, 2 and 3.
            var checks = filters.Select((x, i) => new FilterCheckProxy(x, (short)(i + 1))).ToList();
            // A set, so each hand's players are looked up without scanning the list.
            var players = new HashSet<NicknameRoom>(data.Players.Select(x => x.Player));
            var helper = new BuildStatsDataHelper(null, null);
            var decryptor = Workflow.Get<IEncryptedMessageSender>()?.Decryptor;
            // The licence info is read once here instead of once per hand.
            var trial = decryptor == null ? null : LicenseProvider.TrialInfoAnswer?.TrialInfo(decryptor);
            var subscription = decryptor == null ? null : LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(decryptor);

            // All hands are read in hh_id order through one reader, so the connection stays open
            // for the whole scan.
            using (var connection = ConnectionProvider.Open())
            using (var command = connection.Command("SELECT hh_id, room_id, hh FROM handhistory ORDER BY hh_id"))
            using (var reader = command.ExecuteReader())
                while (reader.Read())
                {
                    // Cancelling keeps the stats summed so far.
                    if (cancellationToken.IsCancellationRequested)
                        return;
                    var room = (Rooms)reader.GetInt16(1);
                    // Hands from a room that none of the kept players is in are skipped before
                    // parsing.
                    if (players.All(x => x.Room != room))
                        continue;
                    Hand hand = Hand.FromDatabaseHh(reader.GetInt32(0), room, reader.GetString(2));
                    // Unparsable hands, other game types and hands outside the licence are skipped
                    // and not counted.
                    if (hand == null || hand.GameTypeOption?.Id != report.GameTypeOptionId || !HitsLicense(hand, decryptor, trial, subscription))
                        continue;
                    observer.OnHandsProcessed(1);
                    // No filter groups are passed, so only the filter checks are evaluated. Only
                    // the kept players' data is summed.
                    foreach (var playerData in helper.GetBuildStatsHandData(hand, new List<FilterGroupProxy>(), checks).PlayerDatas.Where(x => players.Contains(x.Player)))
                        foreach (var check in checks)
                            if (playerData.FilterDatas.TryGetValue(check.Filter.Id, out var checkData))
                            {
                                // A filter's stat is created on its first hit, so filters that no
                                // player hit have no entry in StatDatas.
                                if (!data.StatDatas.TryGetValue(check.Filter.Id, out var stat))
                                    data.StatDatas.Add(check.Filter.Id, stat = new StatData());
                                stat.Update(checkData);
                            }
                }
        }

        private static bool HitsLicense(Hand hand, Decryptor decryptor, TrialInfo trial, SubscriptionInfo subscription)
        {
            // PokerMaster hands have their own licence and need a decryptor. Without one they
            // never count.
            if (hand.Room == Rooms.PokerMaster)
                return decryptor != null && PokerMasterLicenseProvider.HitsLicense(hand,
                    PokerMasterLicenseProvider.PokerMasterLicenseAnswer?.PokerMasterSubscriptionInfo(decryptor), PokerMasterLicenseProvider.PokerMasterLicenseAnswer?.TrialInfo(decryptor));
            return LicenseProvider.Hits(hand, trial, subscription);
        }
    }
}
