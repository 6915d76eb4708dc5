using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Common;
using ZenreVex.Database;

namespace ZenreVex.Import
{
	/// <summary>
	/// The manual import of the main window's ImportView: runs ImportStateProvider.RunManualImport off the
	/// UI thread on the files and folders the user picked, and tells the light import's progress (hands,
	/// duplicates, errors), the stats building's progress and, once it has ended, the result.
	/// </summary>
	public class ImportViewModel : ObservableObject
	{
		private LightImportFromHandsObserver observer = new LightImportFromHandsObserver();
		private BuildStatsWorkerObserversController buildStatsBefore;
		private bool isRunning;
		private bool isCompleted;

		public bool IsRunning
		{
			get { return isRunning; }
			private set { isRunning = value; RaisePropertyChanged(); RaisePropertyChanged(nameof(CanImport)); }
		}

		public bool CanImport => !IsRunning;

		/// <summary>An import has ended since the start: the result is shown.</summary>
		public bool IsCompleted
		{
			get { return isCompleted; }
			private set { isCompleted = value; RaisePropertyChanged(); }
		}

		/// <summary>No hand has been imported yet.</summary>
		public bool IsFirstImport => DatabaseService.GetHandsCount() == 0;

		public double LightImportProgress => observer.ProgressPercents;
		public string LightImportDetails => observer.ProgressDetails;
		public int HandsImportedCount => observer.HandsImportedCount;
		public int DuplicatesCount => observer.DuplicatesCount;
		public int ErrorsCount => observer.ErrorsCount;

		/// <summary>The stats building of this import; none before it has started.</summary>
		private BuildStatsWorkerObserversController BuildStats
		{
			get
			{
				var controller = Workflow.Get<ImportStateProvider>()?.BuildStatsController;
				return controller != buildStatsBefore ? controller : null;
			}
		}

		public int BuiltHandsCount => BuildStats?.HandsProcessedCount ?? 0;
		public int BuildErrorsCount => BuildStats?.ErrorsCount ?? 0;

		/// <summary>Imports the hand-history files and folders (subfolders included), then builds their statistics.</summary>
		public async Task ImportAsync(IEnumerable<string> paths)
		{
			var importStateProvider = Workflow.Get<ImportStateProvider>();
			var running = observer = new LightImportFromHandsObserver();
			buildStatsBefore = importStateProvider.BuildStatsController;
			IsCompleted = false;
			IsRunning = true;
			Task<int> import = Task.Run(() => importStateProvider.RunManualImport(paths, running, DateTime.MinValue, CancellationToken.None));
			try
			{
				while (await Task.WhenAny(import, Task.Delay(500)) != import)
					RaiseProgressChanged();
				await import;
			}
			finally
			{
				IsRunning = false;
				IsCompleted = true;
				RaiseProgressChanged();
				RaisePropertyChanged(nameof(IsFirstImport));
			}
		}

		private void RaiseProgressChanged()
		{
			foreach (var property in new[] { nameof(LightImportProgress), nameof(LightImportDetails), nameof(HandsImportedCount),
				nameof(DuplicatesCount), nameof(ErrorsCount), nameof(BuiltHandsCount), nameof(BuildErrorsCount) })
				RaisePropertyChanged(property);
		}
	}
}
