using System.Collections.Generic;
using System.Linq;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    /// <summary>
    /// Checks a processed hand against the prepared filters for each player dealt in (FilterCheckHelper).
    /// </summary>
    public class BuildStatsDataHelper
    {
        private readonly HeroIdProvider _heroIdProvider;
        private readonly IPlayerStatisticsDataProvider _statistics;

        /// <param name="heroIdProvider">Gives the hero's id for the checks against him; null: hero id 0.</param>
        /// <param name="statistics">The players' built statistics that the filters' stat ranges read; null: none.</param>
        public BuildStatsDataHelper(HeroIdProvider heroIdProvider, IPlayerStatisticsDataProvider statistics)
        {
            _heroIdProvider = heroIdProvider;
            _statistics = statistics;
        }

        /// <summary>Null for a hand that has no game type (it was not processed).</summary>
        public BuildStatsHandData GetBuildStatsHandData(Hand hand, List<FilterGroupProxy> groups, List<FilterCheckProxy> filters)
        {
            if (hand.GameTypeOption == null)
                return null;
            var context = new HandCheckContext(hand) { StatLookup = (nickname, filterId) => FindStat(hand, nickname, filterId) };
            var hero = hand.HeroPlayerByConfig;
            byte heroId = hero != null && _heroIdProvider != null ? _heroIdProvider.GetHeroId(hero.ToNicknameRoom(hand.Room)) : (byte)0;
            var result = new BuildStatsHandData();
            foreach (var player in hand.Players.Where(x => x.Position != Positions.None))
            {
                var data = new PlayerCheckData { Player = player.ToNicknameRoom(hand.Room), AmountWon = player.AmountWonInHand };
                foreach (var filter in filters)
                {
                    var check = FilterCheckHelper.Check(filter, player, groups, context);
                    if (check == null)
                        continue;
                    // Against the hero: he made the last bet before the action or is still in the hand.
                    check.HeroId = heroId;
                    check.IsVsHero = hero != null && player != hero && check.HitedAction != null
                        && (check.HitedAction.PreviousNonFoldAction?.Nickname == hero.Nickname || check.HitedAction.VillainsLeftInHand.Contains(hero.Nickname));
                    data.FilterDatas[filter.Filter.Id] = check;
                }
                result.PlayerDatas.Add(data);
            }
            return result;
        }

        private StatData FindStat(Hand hand, string nickname, int filterId)
        {
            var psd = _statistics?.GetPsd(nickname.ToNicknameRoom(hand.Room));
            if (psd == null)
                return null;
            lock (psd)
                return psd.FindFilterStatData(filterId, hand.GameTypeOption.Id)?.Clone();
        }
    }
}
