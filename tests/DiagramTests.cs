using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClientServerCommon;
using Common;
using Xunit;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.PopupHudEditor;
using Range = ZenreVex.Common.Range;

namespace CalsaLia.Tests
{
    // Editor display options, positions, mass clone and the diagram settings pages, in a temp data folder.
    [Collection("WorkingDirectory")]
    public class DiagramTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "diagram" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// These are read before the constructor changes them, so Dispose can put the process-wide
        /// folders back.
        /// </summary>
        private readonly string cwd = Environment.CurrentDirectory, root = Directories.Root;
        /// <summary>
        /// Field initializers run before the constructor body, so these are the repositories
        /// registered before the test's own.
        /// </summary>
        private readonly Repository<Filter> previousFilters = Workflow.Get<Repository<Filter>>();
        private readonly Repository<FilterGroup> previousGroups = Workflow.Get<Repository<FilterGroup>>();
        private readonly Repository<Filter> filters;
        private readonly Repository<FilterGroup> groups;

        public DiagramTests()
        {
            Directory.CreateDirectory(dir);
            // The working directory and Directories.Root are process-wide. The WorkingDirectory
            // collection keeps xUnit from running these classes in parallel with each other.
            Environment.CurrentDirectory = Directories.Root = dir;
            ModelModule.LoadProtoMetadata();
            Directory.CreateDirectory(PathsProvider.GetAbsoluteDir(typeof(Filter)));
            Workflow.RegisterInstance(filters = new Repository<Filter>());
            Workflow.RegisterInstance(groups = new Repository<FilterGroup>());
            // Ids 5 and 6 are the ids the display options and the mass clone tests refer to.
            filters.ListObjects.AddRange(new[] { new Filter { Id = 5, Name = "BTN open" }, new Filter { Id = 6, Name = "SB 3bet" } });
            // These are groups 1 to 3, all on the flop. The postflop settings test stores ids 3, 1
            // and 2 from this range.
            groups.ListObjects.AddRange(Enumerable.Range(1, 3).Select(x => new FilterGroup { Id = x, Name = "G" + x, Street = Streets.Flop }));
        }

        public void Dispose()
        {
            Workflow.RegisterInstance(previousFilters);
            Workflow.RegisterInstance(previousGroups);
            // The working directory is moved off the temp folder before the folder is deleted
            // recursively. Windows will not delete a folder that is a process's current directory.
            Environment.CurrentDirectory = cwd;
            Directories.Root = root;
            Directory.Delete(dir, true);
        }

        [Fact]
        public void DisplayOptionsComeBackFromTheirViewModel()
        {
            // Only the M range and the effective BB range are set, so the plain BB range is left
            // at its default.
            var model = new DisplayOptions
            {
                InitialStacksizeInMRange = new Range(10, 20), EffInitialStacksizeInBBRange = new Range(30, 40),
                Position = Positions.BTN | Positions.CO, HerosPosition = Positions.BB, ShowOnTurn = false,
                FiltersToHit = new List<int> { 5 }, ExcludingFilters = new List<int> { 6 }, IsIncludingFiltersOR = true,
                OpportuniesFilterId = 6, IsOpportunityFilterIdSetManually = true, PokerGame = PokerGames.Omaha, HeroPostedStraddle = true
            };

            var vm = new DisplayOptionsViewModel(model);
            var back = vm.GetModel(new DisplayOptions());

            // ShowOnTurn = false is the reason not all streets count as selected.
            Assert.True(vm.IsStacksizeInM && vm.IsInitialEffStacksizeInBB && !vm.IsAllStreetsSelected);
            Assert.Equal(new Range(10, 20), back.InitialStacksizeInMRange);
            // A range that was never set comes back as zero to infinity, not as an empty range.
            Assert.True(back.InitialStacksizeInBBRange.IsZeroToInf);
            Assert.Equal(new Range(30, 40), back.EffInitialStacksizeInBBRange);
            Assert.Equal(Positions.BTN | Positions.CO, back.Position);
            Assert.Equal(Positions.BB, back.HerosPosition);
            Assert.False(back.ShowOnTurn);
            Assert.Equal(new[] { 5 }, back.FiltersToHit);
            Assert.Equal(new[] { 6 }, back.ExcludingFilters);
            Assert.True(back.IsIncludingFiltersOR);
            Assert.Equal(6, back.OpportuniesFilterId);
            Assert.Equal(PokerGames.Omaha, back.PokerGame);
            Assert.True(back.HeroPostedStraddle);
            // No rooms in the model gives null, not an empty list.
            Assert.Null(back.IncludingRooms);
        }

        [Theory]
        [InlineData(0, "none")]
        [InlineData(1, "include")]
        [InlineData(-1, "exclude")]     // all rooms but one
        [InlineData(-2, "unchanged")]   // the dialog left alone keeps the loaded list
        public void RoomsAreSavedAsTheShorterList(int ticked, string expected)
        {
            // The loaded list holds the first two rooms. Ticking anything else must replace it.
            var loaded = new List<Rooms> { RoomsHelper.AllRooms[0], RoomsHelper.AllRooms[1] };
            var vm = new DisplayOptionsViewModel(new DisplayOptions { IncludingRooms = loaded });
            if (ticked != -2)
            {
                // With N rooms, -1 ticks the first N - 1. The shorter form is then one excluded
                // room, the last.
                int count = ticked >= 0 ? ticked : RoomsHelper.RoomsCount - 1;
                for (int i = 0; i < vm.RoomsDialog.Items.Count; i++)
                {
                    // This assumes the dialog lists rooms in RoomsHelper.AllRooms order.
                    vm.RoomsDialog.Items[i].IsSelected = i < count;
                }
            }

            // The target already carries the loaded list, so "unchanged" can be told apart by
            // reference.
            var back = vm.GetModel(new DisplayOptions { IncludingRooms = loaded });

            // Lists compare by reference with ==, so "unchanged" means the very same list object.
            var actual = back.IncludingRooms == null && back.ExcludingRooms == null ? "none"
                : back.IncludingRooms == loaded ? "unchanged"
                : back.IncludingRooms?.SequenceEqual(new[] { RoomsHelper.AllRooms[0] }) == true ? "include"
                : back.ExcludingRooms?.SequenceEqual(new[] { RoomsHelper.AllRooms.Last() }) == true ? "exclude" : "wrong";
            Assert.Equal(expected, actual);
        }

        [Theory]
        [InlineData(Positions.BTN | Positions.BB, false)]
        [InlineData(PositionExtensions.AllPositions, true)]
        [InlineData(Positions.None, false)]
        public void PositionsGoThroughTheirCheckBoxes(Positions positions, bool all)
        {
            var vm = new PositionsDialogViewModel(positions);
            Assert.Equal(positions, vm.GetModel());
            Assert.Equal(all, vm.IsAllPositionsSelected);

            // Check all gives PositionExtensions.AllPositions, which includes positions that were
            // not in the theory data.
            vm.CheckAllCommand.Execute(null);
            Assert.Equal(PositionExtensions.AllPositions, vm.GetModel());
            Assert.True(vm.IsAllPositionsSelected);

            // Clearing any single box clears the all-selected flag.
            vm.IsCO = false;
            Assert.False(vm.IsAllPositionsSelected);

            vm.UncheckAllCommand.Execute(null);
            Assert.Equal(Positions.None, vm.GetModel());
        }

        private class MassCloneDialogSpy : IMassCloneDialogService
        {
            /// <summary>
            /// Counts ShowDialog calls. Every call returns an empty result.
            /// </summary>
            public int Shown;

            public MassCloneDialogResult ShowDialog(List<int> filters)
            {
                Shown++;
                return new MassCloneDialogResult();
            }
        }

        [Theory]
        [InlineData(-1, 0, false)]   // no licence: refused
        [InlineData(0, 0, false)]    // trial over
        [InlineData(1, 0, true)]
        [InlineData(-1, -1, false)]  // subscription expired
        [InlineData(-1, 30, true)]
        public void MassCloneIsRefusedWithoutALicence(int trial, int subscriptionDays, bool allowed)
        {
            // The answers below are encrypted with the same key and IV given to the Decryptor, so
            // the provider can read them.
            byte[] key = Enumerable.Range(1, 16).Select(x => (byte)x).ToArray(), iv = new byte[16];
            byte[] Encrypt<T>(T info) => SymmetricCryptHelper.Encrypt(ProtoHelper.SerializeToBytes(info), key, iv);
            // The module is initialized before the current dialog service is read. The one
            // restored in finally is therefore the module's.
            new EditorModule().Initialize();
            var previous = Workflow.Get<IMassCloneDialogService>();
            var dialog = new MassCloneDialogSpy();
            try
            {
                Workflow.RegisterInstance<IMassCloneDialogService>(dialog);
                LicenseProvider.Decryptor = new Decryptor(key, iv);
                // -1 means no trial answer, 0 an inactive trial and 1 an active one.
                LicenseProvider.TrialInfoAnswer = trial < 0 ? null : new TrialInfoAnswer { EncryptedTrialInfo = Encrypt(new TrialInfo { IsActive = trial == 1 }) };
                // 0 days means no licence answer. Negative days give a subscription that has
                // already ended, positive days one that has not.
                LicenseProvider.LicenseInfoAnswer = subscriptionDays == 0 ? null : new LicenseInfoAnswer
                {
                    EncryptedSubscriptionInfo = Encrypt(new SubscriptionInfo { IsActive = true, DateEnds = DateTime.Now.AddDays(subscriptionDays) })
                };
                var popup = new PopupViewModel(new Popup(new[] { new StatPage { Name = "T" } }), null);

                popup.MassClonePageCommand.Execute(popup.StatPages[0]);

                // A refused clone never reaches the dialog.
                Assert.Equal(allowed ? 1 : 0, dialog.Shown);
                // Even with the spy's empty result, an allowed clone adds one page to the single
                // starting page.
                Assert.Equal(allowed ? 2 : 1, popup.StatPages.Count);
            }
            finally
            {
                Workflow.RegisterInstance(previous);
                // These are static, so they are cleared for the tests that follow.
                LicenseProvider.Decryptor = null;
                LicenseProvider.TrialInfoAnswer = null;
                LicenseProvider.LicenseInfoAnswer = null;
            }
        }

        [Theory]
        [InlineData(false, null, null, null, false, null)]   // by parameters: nothing to check
        [InlineData(true, null, "x", null, true, "Wrong naming rules")]
        [InlineData(true, null, "flop", "turn", true, null)]
        [InlineData(true, "new ", null, null, false, "Select a filter template")]
        public void MassCloneByCustomFilterNeedsNamesAndATemplate(bool byCustomFilter, string prefix, string replace, string with, bool hasFilter, string error)
        {
            var vm = new MassCloneDialogViewModel(new List<int> { 5 }, new MassCloneDialogResult
            {
                CloneByCustomFilter = byCustomFilter, Prefix = prefix, SubstringToReplace = replace, ReplaceStringValue = with, CustomFilter = hasFilter ? new Filter() : null
            });

            // The same message is exposed through IDataErrorInfo-style Error and through the
            // indexer for the Prefix column.
            Assert.Equal(error, vm.Error);
            Assert.Equal(error, vm["Prefix"]);
        }

        [Fact]
        public void MassCloneCopiesEachFilterOnceWithTheNewSpot()
        {
            var source = new Filter { Id = 7, Name = "BTN vs BB" };
            // A preflop street with one row of two raises. The actions differ only in the
            // constructor flag.
            source.Streets.Add(new StreetFilterOptions { Street = Streets.Preflop });
            source.Streets[0].ActionRows.Add(new ActionRow { Actions = { new ActionInFilter(ActionTypes.Raise, true), new ActionInFilter(ActionTypes.Raise, false) } });
            filters.ListObjects.Add(source);
            var result = new MassCloneDialogResult
            {
                CloneByParameters = true, PlayerPosition = Positions.CO, VillainPosition = Positions.SB,
                InitialStacksizeRange = new Range(20, 40), SubstringToReplace = "BTN", ReplaceStringValue = "CO"
            };
            var helper = new MassCloneHelper();

            // For a source of "BTN vs BB", replacing "BTN" with "CO" gives the name "CO vs BB".
            Filter clone = helper.CloneFilter(source, result);

            // The same source and result give back the same instance. A second call does not
            // create a second filter.
            Assert.Same(clone, helper.CloneFilter(source, result));
            Assert.NotEqual(7, clone.Id);
            Assert.Equal("CO vs BB", clone.Name);
            // The clone is registered, so its new id resolves to it.
            Assert.Same(clone, clone.Id.GetFilter());
            List<ActionInFilter> actions = clone.GetAllActions().ToList();
            // The first action takes PlayerPosition and the second takes VillainPosition.
            Assert.Equal(Positions.CO, actions[0].Positions);
            Assert.Equal(Positions.SB, actions[1].Positions);
            // The stack range 20 to 40 puts its upper bound, 40, into the right BB parameter.
            Assert.Equal(40, actions[0].Pars[ActionParameters.StacksizeInBBRight]);
            // The source is not modified. Its action keeps the default of all positions.
            Assert.Equal(PositionExtensions.AllPositions, source.GetAllActions().First().Positions);
        }

        [Fact]
        public void PreflopDiagramSettingsComeBackFromTheirPage()
        {
            var model = new ConfigPreflopDiagram
            {
                DisplayAlternativeRangeInHUD = false, SeparateAlternativeRangeInStatInfo = true, ExcludeIfFacedRaiseOrBetInHudPopups = true,
                RaiseColorRanges = { new ColorRange { Range = new Range(0, 50), Color = "Red" }, new ColorRange { Range = new Range(50, 100), Color = "#FF112233" } },
                CallColorRanges = { new ColorRange { Range = new Range(0, 100), Color = "Blue" } },
                ActionProfitRanges = { new PreflopRangeGroup { Name = "Pairs", PreflopRange = new bool[169] } }
            };
            var vm = new ConfigPreflopDiagramViewModel();
            vm.SetModel(model);
            // Only the second raise colour changes. Its hex value is replaced by a name.
            vm.RaiseColorRanges.Items[1].ColorPicker.SelectedColor = "Green";

            var back = vm.GetModel(new ConfigPreflopDiagram());

            Assert.False(back.DisplayAlternativeRangeInHUD);
            Assert.True(back.SeparateAlternativeRangeInStatInfo && back.ExcludeIfFacedRaiseOrBetInHudPopups);
            // Range prints as "[from, to]". The colour and range order of the list is kept.
            Assert.Equal(new[] { "Red:[0, 50]", "Green:[50, 100]" }, back.RaiseColorRanges.Select(x => x.Color + ":" + x.Range));
            Assert.Equal("Blue:[0, 100]", back.CallColorRanges.Single().Color + ":" + back.CallColorRanges.Single().Range);
            Assert.Equal("Pairs", back.ActionProfitRanges.Single().Name);
        }

        [Fact]
        public void PostflopDiagramSettingsKeepTheGroupsInTheirOrder()
        {
            // Group ids are stored in the order given, 3 before 1, not sorted.
            var model = new ConfigPostflopDiagram { ShowPercents = false, MinHeightPerCellInHud = 20, FlopGroups = { 3, 1 }, TurnGroupsOmaha = { 2 } };
            var vm = new ConfigPostflopDiagramViewModel();
            vm.SetModel(model);

            var back = vm.GetModel(new ConfigPostflopDiagram());

            Assert.False(back.ShowPercents);
            Assert.Equal(20, back.MinHeightPerCellInHud);
            Assert.Equal(new[] { 3, 1 }, back.FlopGroups);
            Assert.Equal(new[] { 2 }, back.TurnGroupsOmaha);
            // Streets with no groups come back as empty lists, not null.
            Assert.Empty(back.RiverGroups);
        }
    }
}
