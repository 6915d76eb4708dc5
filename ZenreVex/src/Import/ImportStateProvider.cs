using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Common;
using Common.CompositeEvents;
using ZenreVex.Database;
using ZenreVex.Import.Providers.HandsFromFiles;

namespace ZenreVex.Import
{
	/// <summary>
	/// Runs the manual import — the light import of the files, then the statistics of the new hands —
	/// and tells whether one is running. ManualImportStarted and ManualImportStopped are published
	/// around it.
	/// </summary>
	public class ImportStateProvider
	{
		private int running;

		public bool IsManualImportRunning => running > 0;

		/// <summary>Reports the stats building of the manual import running or last run.</summary>
		public BuildStatsWorkerObserversController BuildStatsController { get; private set; } = new BuildStatsWorkerObserversController();

		/// <summary>The whole manual import: ImportFiles, then building the unbuilt hands; returns the hands stored.</summary>
		public int RunManualImport(IEnumerable<string> paths, LightImportObserver observer, DateTime lowerBound, CancellationToken cancellationToken)
		{
			Interlocked.Increment(ref running);
			try
			{
				Workflow.EventAggregator.GetEvent<ManualImportStarted>().Publish(null);
				int imported = ImportFiles(paths, observer, lowerBound, cancellationToken);
				if (!cancellationToken.IsCancellationRequested)
				{
					var controller = BuildStatsController = new BuildStatsWorkerObserversController();
					using (var ended = new ManualResetEventSlim())
					{
						controller.Completed += ended.Set;
						controller.Stopped += ended.Set;
						var worker = BuildStatsWorker.BuildUnbuiltHands(controller.CreateObserver());
						using (cancellationToken.Register(worker.Stop))
							ended.Wait();
					}
				}

				return imported;
			}
			finally
			{
				Interlocked.Decrement(ref running);
				Workflow.EventAggregator.GetEvent<ManualImportStopped>().Publish(null);
			}
		}

		/// <summary>
		/// Stores the hands of the given files and of the hand-history files (.txt, .xml) of the given
		/// folders, subfolders included; hands played before lowerBound are left out. Returns the hands stored.
		/// </summary>
		public int ImportFiles(IEnumerable<string> paths, LightImportObserver observer, DateTime lowerBound, CancellationToken cancellationToken)
		{
			var files = paths.SelectMany(x => Directory.Exists(x)
				? Directory.EnumerateFiles(x, "*", SearchOption.AllDirectories).Where(HandHistoryFilesHelper.HasHandHistoryFileExtension)
				: new[] { x });
			int imported;
			observer.OnStarted();
			using (var helper = new LightManualImportHelper(observer, lowerBound, DatabaseService.GetIntValue(DatabaseService.ImportNumberKey)))
			{
				helper.CancellationToken = cancellationToken;
				imported = helper.ImportFromFiles(files);
			}

			DatabaseService.IncrementValue(DatabaseService.HhCountKey, imported);
			DatabaseService.IncrementValue(DatabaseService.ImportNumberKey, 1);
			return imported;
		}
	}
}
