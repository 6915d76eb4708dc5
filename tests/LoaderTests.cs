using System;
using ClientServerCommon;
using Common;
using Microsoft.Practices.Prism.Events;
using Xunit;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.Hud;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.PopupHudEditor;
using ZenreVex.RangeResearch;
using ZenreVex.Replayer;
using ZenreVex.Telemetry;

namespace CalsaLia.Tests
{
    /// <summary>
    /// The start on the PostgreSQL of test.sh. Under Mono neither Loader.LoadAsync (its state machine
    /// names MessageBox) nor ZenreVexModule.Initialize (its first step reads Telemetric, whose static
    /// constructor reads WPF's SystemParameters) can run; Loader's half-built check and updates are in
    /// DbTests. Here: the modules that ZenreVexModule.Initialize starts, in its order, but
    /// ZenreVex.Common.CommonModule (its IMessageDialogService names WPF's MessageBoxResult).
    /// </summary>
    [Collection("Database")]
    public class LoaderTests
    {
        [Fact]
        public void TheModulesRegisterWhatThePartsFetch()
        {
            const string name = "calsalia_test_loader_modules";
            PgDatabaseHelper.DropDatabase(TestDb.Server, name);
            DatabaseLoader.CreateDatabaseIfNotExists(name, TestDb.Server, null).Wait();
            ConnectionProvider.IConnectionProvider = ConfigDbServer.I.SetCustomServer(TestDb.Server, name);
            DatabaseModule.LoadPlayersBaseStats = DatabaseModule.LoadTournamentInfo = false;
            try
            {
                new global::Common.CommonModule().Initialize(null);
                new ModelModule().Initialize();
                try
                {
                    new DatabaseModule().Initialize();
                }
                catch (TypeInitializationException e) when (e.TypeName == typeof(Telemetric).FullName)
                {
                    // Its last step, the hands-count metric: Telemetric needs WPF.
                }
                new EditorModule().Initialize();
                new ReplayerModule().Initialize();
                new ImportModule().Initialize();
                new DataViewModule().Initialize();
                new LicenseModule().Initialize();
                new HudModule().Initialize();
                new RangeResearchModule().Init();

                object[] fetched =
                {
                    Workflow.Get<IEventAggregator>(), Workflow.Get<Repository<Filter>>(), Workflow.Get<Repository<FilterGroup>>(),
                    Workflow.Get<PsdCache>(), Workflow.Get<AliasPsdCache>(), Workflow.Get<IRegHelper>(),
                    Workflow.Get<PlayerNotesProvider>(), Workflow.Get<AliasNotesProvider>(), Workflow.Get<PlayersRepository>(),
                    Workflow.Get<PlayersBaseStatsRepository>(), Workflow.Get<IColorMarkersProvider>(), Workflow.Get<ILastHandsProvider>(),
                    Workflow.Get<ImportStateProvider>(), Workflow.Get<UnbuiltTournamentSummariesProvider>(), Workflow.Get<IHandsOnTableProvider>()
                };
                Assert.All(fetched, Assert.NotNull);
                // Loader fetches the concrete sender, the licence checks the interface: one sender, one Decryptor.
                Assert.NotNull(Workflow.Get<EncryptedMessageSender>());
                Assert.Same(Workflow.Get<EncryptedMessageSender>(), Workflow.Get<IEncryptedMessageSender>());
            }
            finally
            {
                DatabaseModule.LoadPlayersBaseStats = DatabaseModule.LoadTournamentInfo = true;
                PgDatabaseHelper.DropDatabase(TestDb.Server, name);
            }
        }
    }
}
