/*
 * Prepares the database layer at startup. It updates the schema, ensures the large-objects table
 * exists, then builds repositories, caches and services and registers each in the shared
 * Common.Workflow registry. Creation order matters because some objects wrap others: the notes
 * provider feeds the alias notes provider, and the statistics cache feeds its alias wrapper. Two
 * static flags decide whether player and tournament data start loading on background tasks, which
 * Initialize does not wait for.
 */
using System;
using System.Threading.Tasks;
using Common;
using ZenreVex.Helpers.Database;
using ZenreVex.Telemetry;

namespace ZenreVex.Database
{
    using Common = global::Common;

    public class DatabaseModule
    {
        /// <summary>
        /// Read only inside Initialize, so it must be set before that call; it controls both player
        /// loads below.
        /// </summary>
        public static bool LoadPlayersBaseStats = true;
        public static bool LoadTournamentInfo = true;

        public void Initialize()
        {
            // The schema update runs before any repository is created, so they all work against
            // current tables.
            UpdateDbHelper.Update();
            LargeObjectsTableHelper.CreateTableIfNotExists();
            var playerNotesProvider = new PlayerNotesProvider();
            Common.Workflow.RegisterInstance(playerNotesProvider);
            Common.Workflow.RegisterInstance(new AliasNotesProvider(playerNotesProvider));
            Common.Workflow.RegisterInstance(new QuickNotesService());
            var colorMarkerProvider = new ColorMarkersRepository();
            // LoadAll runs before registration, so the repository is already filled when it is
            // published.
            colorMarkerProvider.LoadAll();
            Common.Workflow.RegisterInstance(colorMarkerProvider);
            var aliasColorMarkerProvider = new AliasColorMarkersRepository();
            aliasColorMarkerProvider.LoadAll();
            Common.Workflow.RegisterInstance(aliasColorMarkerProvider);
            var psbProvider = new PlayersBaseStatsRepository();
            Common.Workflow.RegisterInstance(psbProvider);
            if (LoadPlayersBaseStats)
            {
                psbProvider.LoadInBackground();
            }

            var regHelper = new RegHelper();
            Common.Workflow.RegisterInstance<IRegHelper>(regHelper);
            // Combines both marker repositories and the registry helper behind one interface.
            Common.Workflow.RegisterInstance<IColorMarkersProvider>(new ColorMarkersProvider(
                colorMarkerProvider, aliasColorMarkerProvider, regHelper));
            var psdCache = new PsdCache(){ClearOnManualImportStopped = true};
            Common.Workflow.RegisterInstance(psdCache);
            // One instance is registered under two types, so both lookups share the same cache.
            Common.Workflow.RegisterInstance<IPlayerStatisticsDataProvider>(psdCache);
            Common.Workflow.RegisterInstance(new AliasPsdCache(psdCache){ClearOnManualImportStopped = true});

            Common.Workflow.RegisterInstance(new GamenumbersDatabaseProvider());
            Common.Workflow.RegisterInstance(new CheckDuplicates());
            var playersRepository = new PlayersRepository();
            Common.Workflow.RegisterInstance(playersRepository);
            if (LoadPlayersBaseStats)
            {
                Task.Factory.StartNew(playersRepository.Load);
            }

            var tournamentInfoRep = new TournamentInfoRepository();
            Common.Workflow.RegisterInstance(tournamentInfoRep);
            if (LoadTournamentInfo)
            {
                // A load failure is caught here and shown as a dialog.
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        tournamentInfoRep.Load();
                    }
                    catch (Exception)
                    {
                        Common.Workflow.Get<IMessageDialogService>()
                            .ShowOkDialog("Failed to load tournaments data! Database is corrupted. Please, rebuild stats.");
                    }
                });
            }

            Common.Workflow.RegisterInstance(new ProcessedSummariesProvider());
            Common.Workflow.RegisterInstance<IDatabaseDialogService>(new DatabaseDialogServiceService());
            // Reports the total hand count as a telemetry metric after all registrations.
            Telemetric.Main.TrackMetric(TeleMetrics.HandsInDatabaseTotal, DatabaseService.GetHandsCount());
        }
    }
}
