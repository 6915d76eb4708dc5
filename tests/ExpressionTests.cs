using System;
using System.Collections.Generic;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.Statistic;

namespace CalsaLia.Tests
{
    /// <summary>
    /// Evaluates stat expressions in which [n] is the percentage of filter n's stat.
    /// </summary>
    public class ExpressionTests
    {
        // [10] is 1/4 = 25%, [20] is 3/4 = 75%, [30] has no data.
        private static readonly GameTypeStatData Data = new GameTypeStatData
        {
            StatDatas = { [10] = new StatData { Cases = 1, Opportunities = 4 }, [20] = new StatData { Cases = 3, Opportunities = 4 } }
        };

        /// <summary>
        /// The result is a double for arithmetic and a bool for comparisons.
        /// </summary>
        private static object Eval(string expression) => ExpressionHelper.Evaluate(new StatisticalExpression { Value = expression }, Data);

        /// <summary>
        /// Worked: 75 - 25 * 2 = 25, and (75 - 25) / -2 = -25. Division by zero gives infinity, not
        /// an exception, and a stat without data gives NaN all through.
        /// </summary>
        [Theory]
        [InlineData("[10]", 25.0)]
        [InlineData(" [20] - [10] * 2 ", 25.0)]
        [InlineData("([20] - [10]) / -2", -25.0)]
        [InlineData("1 / 0", double.PositiveInfinity)]
        [InlineData("[30] + 1.5", double.NaN)]
        public void NumbersFollowPrecedence(string expression, double expected) => Assert.Equal(expected, Eval(expression));

        /// <summary>
        /// Every comparison that touches a stat without data is false, != included. A ! outside the
        /// comparison still flips that false to true.
        /// </summary>
        [Theory]
        [InlineData("[10] < [20]", true)]
        [InlineData("[10] <= 25 && [20] >= 75 && [20] != 74", true)]
        [InlineData("[10] >= 25 && !([20] == 75 || [10] > 50)", false)]
        [InlineData("[10] > 50 || [20] > 50", true)]
        [InlineData("[30] == [30] || [30] != 0 || [30] < 1 || -[30] >= 1", false)]
        [InlineData("!([30] > 0)", true)]
        public void ComparisonsCombine(string expression, bool expected) => Assert.Equal(expected, Eval(expression));

        /// <summary>
        /// An operand of the wrong kind (a number given to &amp;&amp; or !, or a bool given to &gt;
        /// or +) is a format error, never coerced. TryEvaluate swallows the error and gives null.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("[10] >")]
        [InlineData("([10]")]
        [InlineData("[10] 5")]
        [InlineData("[10] && [20] > 1")]
        [InlineData("![10]")]
        [InlineData("[10] > true")]
        [InlineData("[10] > 1 + ([20] > 1)")]
        public void MalformedThrowsAndTryGivesNull(string expression)
        {
            Assert.Throws<FormatException>(() => Eval(expression));
            Assert.Null(ExpressionHelper.TryEvaluate(new StatisticalExpression { Value = expression }, Data));
        }
    }

    /// <summary>The badges tests' own database, as the custom server; dropped at the end.</summary>
    public class ExpressionTestDatabase : TestDatabase
    {
        /// <summary>
        /// BadgesTests uses this name to point the custom server at the fixture's database.
        /// </summary>
        public const string Name = "calsalia_test_expr_badges";

        public ExpressionTestDatabase() : base(Name)
        {
        }
    }

    /// <summary>
    /// Tests in this collection never run in parallel, because they reassign the global connection
    /// provider and Workflow instances.
    /// </summary>
    [Collection("Database")]
    public class BadgesTests : IClassFixture<ExpressionTestDatabase>
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test points the provider at this
        /// database again.
        /// </summary>
        public BadgesTests() => ConnectionProvider.IConnectionProvider = ConfigDbServer.I.SetCustomServer(TestDb.Server, ExpressionTestDatabase.Name);

        private static Badge Badge(int id, string expression) =>
            new Badge { Id = id, StatisticalExpression = expression == null ? null : new StatisticalExpression { Value = expression } };

        [Fact]
        public void LoadItemGivesBadgesWhoseExpressionIsTrue()
        {
            // BadgesLoader keeps the caches registered when it is first touched (maybe none, by an earlier test):
            // take those, or register new ones and hand them to it.
            T Cache<T>(string field, Func<T> create) where T : class
            {
                // If a field is renamed, info is null and GetValue throws rather than the test
                // quietly using a fresh cache.
                var info = typeof(BadgesLoader).GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
                if (info.GetValue(null) is T instance)
                    return instance;
                Workflow.RegisterInstance(instance = create());
                info.SetValue(null, instance);
                return instance;
            }
            var filters = new PreparedFiltersRepository();
            Workflow.RegisterInstance(filters);
            var psdCache = Cache("_psdCache", () => new PsdCache());
            Cache("_aliasPsdCache", () => new AliasPsdCache(psdCache));
            var badges = Cache("_badgesRepository", () => new Repository<Badge>());
            // Against [10] = 25, only 1 and 7 come out true. 3 is a number rather than a bool, 4
            // has no data so both sides are false, 5 has no expression, and 6 is malformed; none
            // of these may give a badge.
            badges.ListObjects.AddRange(new[]
            {
                Badge(1, "[10] > 20"), Badge(2, "[10] > 50"), Badge(3, "[10]"), Badge(4, "[11] > 0 || [11] <= 0"),
                Badge(5, null), Badge(6, "[10] >"), Badge(7, "[10] >= 25 && [10] < 26")
            });
            var player = new NicknameRoom("Reg", Rooms.PokerStars);
            // Filter 10 under game type 3 is given 1 of 4, which is 25%.
            var stat = psdCache.GetItem(player).GetFilterStatDataOrCreateByShortId(filters.GetShortId(10), 3);
            stat.Cases = 1;
            stat.Opportunities = 4;

            var loader = new BadgesLoader();
            List<int> Load(NicknameRoom p, short gameType) => loader.LoadItem(new PlayerGameTypeId { PlayerAliasKey = p.ToPlayerAliasKey(), GameTypeId = gameType });
            Assert.Equal(new[] { 1, 7 }, Load(player, 3));
            // A stat stored for game type 3 must not leak into game type 4.
            Assert.Empty(Load(player, 4));
            Assert.Empty(Load(new NicknameRoom("Nobody", Rooms.PokerStars), 3));
        }

        [Theory]
        [InlineData("[20] > [10]", true, false)]
        [InlineData("[20] > 0 && [30] > 0", false, true)]
        [InlineData("[20]", false, false)]
        public void ExpressionStatDependsOnItsFilters(string expression, bool onBoard, bool onHoleCards)
        {
            // The global filter repository is swapped and put back in finally, so the next test
            // sees the one it had before.
            var previous = Workflow.Get<Repository<Filter>>();
            var repository = new Repository<Filter>();
            repository.ListObjects.AddRange(new[]
            {
                new Filter { Id = 10, BoardGroupsIds = { 1 } }, new Filter { Id = 20 },
                new Filter { Id = 30, HandStregth = new HandStrengthFilter { IsFullPreflopRange = false } }
            });
            Workflow.RegisterInstance(repository);
            try
            {
                // Only the filters named in the expression count. Filter 10 has board groups and
                // filter 30 narrows the preflop range, while 20 depends on neither.
                var stat = new ExpressionStat { Expression = new StatisticalExpression { Value = expression } };
                Assert.Equal((onBoard, onHoleCards), (stat.DependsOnBoard(), stat.DependsOnHoleCardsPs()));
            }
            finally
            {
                Workflow.RegisterInstance(previous);
            }
        }
    }
}
