using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using ConvertFrom2_0Lib;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Poker;
using Old = ConvertFrom2_0Lib.Old;

namespace CalsaLia.Tests
{
    // Changes the working directory and Directories.Root, so it runs apart from other tests that do.
    [Collection("WorkingDirectory")]
    public class ConvertTests
    {
        /// <summary>
        /// Each old id gets a distinct mask, so Show can map a converted cell back to its id.
        /// </summary>
        private static readonly Dictionary<int, Old.HandStrengthFilterCell> Cells = new Dictionary<int, Old.HandStrengthFilterCell>
        {
            [1] = new Old.HandStrengthFilterCell { FlopBoardMask = Old.FlopBoard.HighCardA },
            [2] = new Old.HandStrengthFilterCell { FlopBoardMask = Old.FlopBoard.HighCardK },
            [3] = new Old.HandStrengthFilterCell { FlopBoardMask = Old.FlopBoard.HighCard72 },
        };

        // A cell shows as its old id, an operator by name, a nested card in brackets.
        private static string Show(HandStrengthCard card) => string.Join(" ", card.Items.Select(x =>
            x is HandStrengthCard c ? "(" + Show(c) + ")" :
            x is HandStrengthCardOperator o ? o.Operator.ToString() :
            new[] { FlopBoard.HighCardA, FlopBoard.HighCardK, FlopBoard.HighCard72 }.ToList().IndexOf(((HandStrengthCardCell)x).FlopBoardMask) + 1 + ""));

        /// <summary>
        /// "&amp;" binds tighter than "|", and "|!" becomes the single operator OrNot.
        /// </summary>
        [Theory]
        [InlineData("(1)&(2)|!(3)", "(1 And 2) OrNot 3")]
        [InlineData("1|2&3", "1 Or (2 And 3)")] // bare ids: the OR scopes used to land inside the operands
        [InlineData("((1)|(2))&(3)", "(1 Or 2) And 3")]
        public void OldExpressionBecomesNestedCard(string expression, string expected)
        {
            Assert.Equal(expected, Show(FilterConverter.ConvertExpressionToCard(expression, Cells)));
        }

        [Fact]
        public void ConvertFiltersImportsAnOldFilterUnderItsCategory()
        {
            ModelModule.LoadProtoMetadata(); // as the program does at start, before any entity is saved
            string dir = Path.Combine(Path.GetTempPath(), "convert" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string cwd = Environment.CurrentDirectory, root = Directories.Root;
            // Both the working directory and Directories.Root point into the temp folder, so the
            // converter reads and writes only there.
            Environment.CurrentDirectory = Directories.Root = dir;
            try
            {
                var raise = new Old.ActionInFilter { Type = ActionTypes.Raise, IsHerosAction = true, Positions = Positions.BTN | Positions.CO };
                // IsFirstOnStreet arrives as IsFirstAction.
                raise.Pars.Add(Old.ActionParameters.IsFirstOnStreet, 1);
                // -1 as an upper bound means unbounded: it becomes +∞, here and in Range(20, -1)
                // below.
                raise.Pars.Add(Old.ActionParameters.AmountInBBRight, -1);
                raise.StatRanges.Add(new Old.FilterStatRange { FilterId = 7, Range = new Old.Range(20, -1), MinOpportuniesCount = 30 });
                // The Fold entry is not the hero's, so it converts with IsPlayersAction false, and
                // the raise with true.
                var row = new NestedList<Old.ActionInFilter> { List = { new Old.ActionInFilter { Type = ActionTypes.Fold }, raise } };
                // With IsPostflopDiagramGroupsDefault set, GroupsIds is dropped while
                // BoardGroupsIds is kept.
                var old = new Old.Filter { Id = 501, Name = "Steal", IsPostflopDiagramGroupsDefault = true, GroupsIds = { 4 }, BoardGroupsIds = { 5 } };
                // PlayersRight 3 becomes the player count range 2 to 3, and the pot range defaults
                // to 0 to +∞.
                old.Streets.Add(new Old.StreetFilterOptions { Street = Streets.Preflop, StreetDetails = new Old.StreetDetails { PlayersRight = 3 }, Actions = { row } });
                // The key arrives renamed as HeroOnBb.
                old.HandOptions.Add(Old.HandOptionParameters.HeroOnBB, 1);
                old.BetSizing.BetSizingOptions.Add(new Old.BetSizingOption { ActionType = ActionTypes.Raise, AmountRange = new Old.Range(2, 3), InBB = true });
                // Inverted on conversion: this becomes BuildSecondDiagram false.
                old.BuildStatRules.DoNotBuildSecondDiagram = true;
                // "(1) & (2)" becomes cell 1, And, cell 2 in the card's items.
                old.HandStregth.SystemStr = "(1) & (2)";
                // Combined old flags are split: HighCardT8 into T, 9 and 8, and TwoPairOrTrips
                // into TwoPair, Trips and Set. Below, KJ becomes K, Q and J.
                old.HandStregth.DicId_HandStrengthCell.Add(1, new Old.HandStrengthFilterCell { FlopBoardMask = Old.FlopBoard.HighCardT8 | Old.FlopBoard.TwoCardsAreGapped, HandValueStreet = Streets.Flop, HandValueMask = Old.HandValues.TwoPairOrTrips });
                old.HandStregth.DicId_HandStrengthCell.Add(2, new Old.HandStrengthFilterCell { TurnBoardMask = Old.TurnBoard.KJ });
                new SaveLoadObjectProto(Old.ProtobufOldModel.Model).SaveObject(dir + "\\Config\\Filters\\Steal.filter", old);
                // This marker file under Editor\FilterList\Steals puts the filter in the Steals
                // category. The converted file is then named by id, 501.filter.
                string marker = dir + "\\Config\\Editor\\FilterList\\Steals\\%Steal.f";
                FileHelper.CreateIfNotExists(marker);
                File.WriteAllText(marker, "");

                FilterConverter.ConvertFilters();

                var filter = new SaveLoadObjectProto().LoadObject<Filter>(PathsProvider.GetAbsoluteDir<Filter>() + "\\Steals\\501.filter");
                // The old editor list is removed once converted.
                Assert.False(Directory.Exists(dir + "\\Config\\Editor\\FilterList"));
                Assert.Equal("Steal", filter.Name);
                var street = filter.Streets.Single();
                Assert.Equal(Streets.Preflop, street.Street);
                Assert.Equal(new Range(2, 3), street.StreetDetails.InitialPlayersCountRange);
                Assert.Equal(new Range(0, double.PositiveInfinity), street.StreetDetails.InitialPotRange);
                var actions = street.ActionRows.Single().Actions;
                Assert.Equal(new[] { false, true }, actions.Select(x => x.IsPlayersAction));
                Assert.Equal(Positions.BTN | Positions.CO, actions[1].Positions);
                Assert.Equal(new Dictionary<ActionParameters, double> { [ActionParameters.IsFirstAction] = 1, [ActionParameters.AmountInBBRight] = double.PositiveInfinity }, actions[1].Pars);
                Assert.Equal(new Range(20, double.PositiveInfinity), actions[1].StatRanges.Single().Range);
                Assert.Equal(new Dictionary<HandOptionParameters, double> { [HandOptionParameters.HeroOnBb] = 1 }, filter.HandOptions);
                Assert.Empty(filter.GroupsIds);
                Assert.Equal(new[] { 5 }, filter.BoardGroupsIds);
                Assert.Equal(new Range(2, 3), filter.BetSizing.BetSizingOptions.Single().AmountRange);
                Assert.True(filter.BetSizing.BetSizingOptions[0].InBB);
                Assert.False(filter.BuildSecondDiagram);
                var cells = filter.HandStregth.Card.Items;
                Assert.Equal(HandStrengthOperators.And, ((HandStrengthCardOperator)cells[1]).Operator);
                Assert.Equal(FlopBoard.HighCardT | FlopBoard.HighCard9 | FlopBoard.HighCard8 | FlopBoard.TwoCardsAreGapped, ((HandStrengthCardCell)cells[0]).FlopBoardMask);
                Assert.Equal(HandValues.TwoPair | HandValues.Trips | HandValues.Set, ((HandStrengthCardCell)cells[0]).FlopHandValueMask);
                Assert.Equal(TurnBoard.TurnCardK | TurnBoard.TurnCardQ | TurnBoard.TurnCardJ, ((HandStrengthCardCell)cells[2]).TurnBoardMask);
            }
            finally
            {
                // Restored before the Delete, since Windows does not delete a directory that is a
                // process's current directory.
                Environment.CurrentDirectory = cwd;
                Directories.Root = root;
                Directory.Delete(dir, true);
            }
        }
    }
}
