using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using ClientServerCommon;
using Common;
using LockConfig;
using ProtoBuf;
using Xunit;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
    // Works in a temp data folder (working directory and Directories.Root) with a test pack key.
    [Collection("WorkingDirectory")]
    public class EntityTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "entity" + Guid.NewGuid().ToString("N"));
        private readonly string cwd = Environment.CurrentDirectory, root = Directories.Root;
        private readonly Action restoreRepositories;

        public EntityTests()
        {
            Directory.CreateDirectory(dir);
            Environment.CurrentDirectory = Directories.Root = dir;
            // Each test gets a fresh AES key. Pack files are written with it and read back through
            // Decrypt.
            using (var aes = Aes.Create())
            {
                PacksProvider.Key = aes.Key;
                PacksProvider.IV = aes.IV;
            }
            ModelModule.LoadProtoMetadata();
            // The repositories make their folders, as at the program's start.
            restoreRepositories = Swap<Filter>() + Swap<ExpressionStat>() + Swap<HudProfile>() + Swap<PopupProfile>();
        }

        // Registers an empty repository of the temp folder; the returned action puts the previous one back.
        private static Action Swap<T>() where T : MultiEntity
        {
            var previous = Workflow.Get<Repository<T>>();
            Workflow.RegisterInstance(new Repository<T>());
            return () => Workflow.RegisterInstance(previous);
        }

        public void Dispose()
        {
            // Combining the delegates with + makes this one call restore every swapped repository.
            restoreRepositories();
            Environment.CurrentDirectory = cwd;
            Directories.Root = root;
            // These are static, so the next test does not see this test's key or purchases.
            PacksProvider.Key = PacksProvider.IV = null;
            PacksProvider.PurchasedPacksIds = new HashSet<string>();
            Directory.Delete(dir, true);
        }

        private static T Hud<T>(T profile) where T : MultiEntity
        {
            // A single text cell "VPIP" gives the profile one cell and one page item to check.
            var popup = new Popup(new[] { new StatPage { StatPageItems = { new StatPageItem { Content = new StatsTable { Cells = { new StatsTableCell { Content = new TextCellContent("VPIP") } } } } } } });
            if (profile is HudProfile hud) hud.Popup = popup;
            if (profile is PopupProfile pp) pp.Popup = popup;
            return profile;
        }

        private static T Decrypt<T>(string file) =>
            Serializer.Deserialize<T>(new MemoryStream(SymmetricCryptHelper.Decrypt(File.ReadAllBytes(file), PacksProvider.Key, PacksProvider.IV)));

        /// <summary>
        /// Packs are written to "PackName[PackId]" under the data folder, keeping the entity's
        /// relative folder.
        /// </summary>
        private string PackFile<T>(int id, bool locked = true) =>
            dir + "\\Pro[42]" + PathsProvider.GetRelativeDir<T>() + "\\" + id + (locked ? PathsProvider.GetExtensionLocked<T>() : PathsProvider.GetExtension<T>());

        [Fact]
        public void LockConfigEncryptsNewEntitiesAndSkipsBaseLockedAndRepeatedIds()
        {
            var filter = new Filter { Id = 1, Name = "VPIP" };
            filter.HandOptions[HandOptionParameters.MaxBB] = 100;
            filter.SaveEntity();
            // Base entities and entities that already belong to a pack are not locked.
            new Filter { Id = 2, IsBase = true }.SaveEntity();
            new Filter { Id = 3, PackId = "7" }.SaveEntity();
            Directory.CreateDirectory(PathsProvider.GetAbsoluteDir<Filter>() + "\\Sub");
            // This is a copy under the same id in a subfolder. Only one of the two is locked.
            File.Copy(filter.GetFilePath(), PathsProvider.GetAbsoluteDir<Filter>() + "\\Sub\\" + filter.GetFileName());
            new ExpressionStat { Id = 1 }.SaveEntity();
            new ExpressionStat { Id = 2, IsBase = true }.SaveEntity();
            Hud(new HudProfile { Id = 1 }).SaveEntity();
            new PopupProfile { Id = 1, PackId = "7" }.SaveEntity();

            var result = LockConfigHelper.LockConfig(new LockConfigOptions
            {
                PackId = "42", PackName = "Pro", MaxBb = 50, HideFiltersInEditor = true, HideAutoDescriptions = true,
                HideDisplayOptionsInHudEditor = true, RemoveIfNotPurchased = true
            });

            // Only filter 1, expression stat 1 and HUD 1 qualify. The popup profile already
            // belongs to pack 7.
            Assert.Equal((1, 1, 1, 0), (result.FiltersLocked, result.ExpressionStatsLocked, result.HudProfilesLocked, result.PopupProfilesLocked));
            // One file each for the filter, the expression stat and the HUD profile.
            Assert.Equal(3, Directory.GetFiles(dir + "\\Pro[42]", "*", SearchOption.AllDirectories).Length);
            var packed = Decrypt<Filter>(PackFile<Filter>(1));
            Assert.True(packed.IsLocked && packed.IsHiddenInEditor && packed.IsAutoDescriptionHidden && packed.PackName == "Pro");
            // MaxBb caps the saved 100 at 50.
            Assert.Equal(50, packed.HandOptions[HandOptionParameters.MaxBB]);
            Assert.True(Decrypt<ExpressionStat>(PackFile<ExpressionStat>(1)).IsHiddenInEditor);
            var hud = Decrypt<HudProfile>(PackFile<HudProfile>(1));
            // Hiding filters does not hide the HUD profile. Removal if not purchased applies to
            // it.
            Assert.True(hud.ShouldBeRemovedIfNotPurchased && !hud.IsHiddenInEditor && hud.PackId == "42");
            Assert.True(hud.Popup.GetAllCells().Single().IsDisplayOptionsHidden && hud.Popup.GetAllStatPageItems().Single().IsDisplayOptionsHidden);
        }

        [Fact]
        public void LockConfigWritesPlainProfilesIntoThePackKeepingSubfolders()
        {
            string original = PathsProvider.GetAbsoluteDir<PopupProfile>() + "\\Sub\\5" + PathsProvider.GetExtension<PopupProfile>();
            // The profile is saved plain, in a subfolder, under the unlocked extension.
            new SaveLoadObjectProto().SaveObject(original, Hud(new PopupProfile { Id = 5 }));

            var result = LockConfigHelper.LockConfig(new LockConfigOptions
            {
                PackId = "42", PackName = "Pro", HideHudsPopupsInEditor = true, HideDisplayOptionsInHudEditor = true
            });

            Assert.Equal(1, result.PopupProfilesLocked);
            // The pack copy stays plain and keeps both Sub and the unlocked extension.
            var packed = new SaveLoadObjectProto().LoadObject<PopupProfile>(dir + "\\Pro[42]" + PathsProvider.GetRelativeDir<PopupProfile>() + "\\Sub\\5" + PathsProvider.GetExtension<PopupProfile>());
            Assert.True(packed.IsHiddenInEditor && packed.PackId == "42" && !packed.ShouldBeRemovedIfNotPurchased);
            // Hiding the whole profile leaves the display options of its cells alone.
            Assert.False(packed.Popup.GetAllCells().Single().IsDisplayOptionsHidden);
            // The file in the data folder keeps no pack id.
            Assert.Null(new SaveLoadObjectProto().LoadObject<PopupProfile>(original).PackId);
        }

        // A data folder without expression stats: the program's start (ModelModule) made their folder.
        [Fact]
        public void LockConfigPacksAFolderWithoutExpressionStats()
        {
            // The constructor's repository made this folder. Removing it leaves a data folder with
            // no expression stat folder.
            Directory.Delete(PathsProvider.GetAbsoluteDir<ExpressionStat>());
            new Filter { Id = 1 }.SaveEntity();
            Hud(new HudProfile { Id = 1 }).SaveEntity();
            // This is registered after the folder is gone, so LockConfig sees a repository with no
            // folder behind it.
            Workflow.RegisterInstance(new Repository<ExpressionStat>());

            var result = LockConfigHelper.LockConfig(new LockConfigOptions { PackId = "42", PackName = "Pro" });

            Assert.Equal((1, 0, 1, 0), (result.FiltersLocked, result.ExpressionStatsLocked, result.HudProfilesLocked, result.PopupProfilesLocked));
        }

        // The first-run update 3.2.1.177 (Loader): an action of a filter saved before 2018-01-10 that takes every seat
        // but the straddle gets the straddle; a later filter is left as it is.
        [Fact]
        public void Update3_2_1_177AddsTheStraddleToFiltersSavedBeforeIt()
        {
            const Positions allButStraddle = Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 |
                                             Positions.CO | Positions.BTN | Positions.SB | Positions.BB;
            var filters = new[] { 1, 2 }.Select(id => new Filter
            {
                Id = id, Streets = { new StreetFilterOptions { ActionRows = { new ActionRow { Actions = { new ActionInFilter { Positions = allButStraddle } } } } } }
            }.SaveEntity()).ToList();
            // Only the first filter is dated before the update.
            File.SetLastWriteTime(filters[0].GetFilePath(), new DateTime(2018, 1, 9));
            // Removing the version from the run list makes the runner apply the update again.
            ConfigUpdates.I.RunnedVersions.Remove("3.2.1.177");

            DataTests.WithoutSettingsFiles(() => UpdateFirstRunner.Run(new Update3_2_1_177()), new ConfigUpdates().Path);

            // A new repository reads the filters back from disk. Only filter 1 gains the straddle.
            Assert.Equal(new[] { allButStraddle | Positions.Straddle, allButStraddle },
                new Repository<Filter>().ListObjects.OrderBy(x => x.Id).Select(x => x.GetAllActions().Single().Positions).ToArray());
        }

        [Fact]
        public void RepositoryServesSavedAndPackEntitiesAndRemovesUnpurchasedOnes()
        {
            // Two locked HUD profiles from packs 42 and 43, both marked for removal if not
            // purchased.
            foreach (var (id, pack) in new[] { (7, "42"), (8, "43") })
                File.WriteAllBytes(PathsProvider.GetAbsoluteDir<HudProfile>() + "\\" + id + PathsProvider.GetExtensionLocked<HudProfile>(),
                    SymmetricCryptHelper.Encrypt(ProtoHelper.SerializeToBytes(Hud(new HudProfile { Id = id, PackId = pack, ShouldBeRemovedIfNotPurchased = true })), PacksProvider.Key, PacksProvider.IV));
            // This is registered after the files are written, so it loads both.
            Workflow.RegisterInstance(new Repository<HudProfile>());

            var saved = Hud(new HudProfile { Name = "Mine" }).SaveEntity();

            // A new entity takes the next id after the highest one loaded, 8, which gives 9.
            Assert.Equal(9, saved.Id);
            var loaded = new Repository<HudProfile>().Get(9);
            Assert.Equal("Mine", loaded.Name);
            Assert.Equal("VPIP", loaded.Popup.GetAllCells().Single().TextContent.Text);
            // A file with the locked extension loads as a locked entity.
            Assert.True(7.GetEntity<HudProfile>().IsLocked);

            PacksProvider.PurchasedPacksIds = new HashSet<string> { "42" };
            // Only pack 42 is purchased, so profile 8 is removed and its id is no longer valid.
            ModelModule.RemoveHighlyLockedMultiEntities<HudProfile>();

            Assert.Equal(new[] { 7, 9 }, Workflow.Get<Repository<HudProfile>>().ListObjects.Select(x => x.Id).OrderBy(x => x));
            Assert.False(8.IsValidEntityId<HudProfile>());
            PacksProvider.Key = null;
            // Without a key, a new repository lists only the plain profile.
            Assert.Equal(new[] { 9 }, new Repository<HudProfile>().ListObjects.Select(x => x.Id));
        }
    

        // A new user has no profile: the base HUD and popup profiles are saved once, and the HUD takes the HUD one.
        [Fact]
        public void WithoutProfilesTheBaseOnesAreSavedAndTheHudTakesThem()
        {
            ModelModule.SaveBaseProfiles();
            // The second call must not save again. The Single calls below depend on this.
            ModelModule.SaveBaseProfiles();

            // A hand with no profile given takes the base HUD profile.
            var hudData = ZenreVex.Hud.HudDataHelper.GetHudDataOnHandStart(new ZenreVex.ParseAndProcess.Hand(), ZenreVex.Hud.HandSources.Dynamic, null, null, null, null, null);
            Assert.True(hudData.HudProfile.IsBase);
            Assert.IsType<SystemStatCellContent>(hudData.HudProfile.Popup.GetAllCells().Single().Content);
            Assert.True(new Repository<HudProfile>().ListObjects.Single().IsBase);
            Assert.True(new Repository<PopupProfile>().ListObjects.Single().IsBase);
        }
    }
}
