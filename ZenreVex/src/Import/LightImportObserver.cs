using System.Diagnostics;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
	/// <summary>
	/// Counts what a light (manual) import does, for its progress line. A hand is processed when it
	/// was imported, found a duplicate, outdated or in error.
	/// </summary>
	public abstract class LightImportObserver
	{
		private readonly Stopwatch clock = new Stopwatch();

		public int HandsImportedCount;
		public int DuplicatesCount;
		public int OutdatedCount;
		public int ErrorsCount;
		public int FilesProcessedCount;
		public int DuplicateFilesCount;
		public int TournamentSummariesImportedCount;
		public int TournamentSummariesDuplicatesCount;
		public int TournamentSummariesOutdatedCount;
		public int TournamentSummariesErrorsCount;
		public bool IsCompleted;
		public bool IsStopped;
		/// <summary>Set while the import does work that has no progress (flushing the players' base stats).</summary>
		public bool PerformingProgresslessOperation;

		public int HandsProcessedCount => HandsImportedCount + DuplicatesCount + OutdatedCount + ErrorsCount;

		/// <summary>Hands processed per second since the start.</summary>
		public double Speed => clock.Elapsed.TotalSeconds > 0 ? HandsProcessedCount / clock.Elapsed.TotalSeconds : 0;

		public abstract double ProgressPercents { get; }
		public abstract string ProgressDetails { get; }

		public virtual void OnStarted() => clock.Start();
		public virtual void OnHandImported(HandLightParseResult hand) => HandsImportedCount++;
		public virtual void OnDuplicate(HandLightParseResult hand) => DuplicatesCount++;
		public virtual void OnOutdatedHand(HandLightParseResult hand) => OutdatedCount++;
		public virtual void OnError(string hh) => ErrorsCount++;
		public virtual void OnFileProcessed(string file) => FilesProcessedCount++;
		public virtual void OnDuplicateFile() => DuplicateFilesCount++;
		public virtual void OnTournamentSummaryImported() => TournamentSummariesImportedCount++;
		public virtual void OnTournamentSummaryDuplicate() => TournamentSummariesDuplicatesCount++;
		public virtual void OnTournamentSummaryOutdated() => TournamentSummariesOutdatedCount++;
		public virtual void OnTournamentSummaryError() => TournamentSummariesErrorsCount++;
		/// <summary>Told when PerformingProgresslessOperation has changed.</summary>
		public virtual void OnOperationChanged() { }

		public virtual void OnStopped()
		{
			clock.Stop();
			IsStopped = true;
		}

		public virtual void OnCompleted()
		{
			clock.Stop();
			IsCompleted = true;
		}
	}
}
