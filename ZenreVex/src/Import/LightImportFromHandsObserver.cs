/*
 * Reports hand import progress: a percentage against a known total, or 0/100 by completion when no
 * total is set, plus a localized status line.
 */
using Common;
using ZenreVex.Properties;

namespace ZenreVex.Import
{
	public class LightImportFromHandsObserver : LightImportObserver
	{
		public int HandsToImportCount { get; set; }

		/// <summary>
		/// For example, 50 of 200 hands gives 25; a zero or negative total yields 100 only once
		/// completed.
		/// </summary>
		public override double ProgressPercents => HandsToImportCount > 0
			? HandsProcessedCount * 100d / HandsToImportCount
			: IsCompleted ? 100 : 0;

		/// <summary>
		/// Shows processed/total only when a total is known, and appends duplicates only when any
		/// exist.
		/// </summary>
		public override string ProgressDetails => HandsToImportCount > 0
			? $"{HandsProcessedCount}/{HandsToImportCount} {MainWindow.Hands}, {Speed.Rounded()} {MainWindow.HandsPerSecond}"
			+ (DuplicatesCount > 0 ? $", {DuplicatesCount} {MainWindow.Duplicates}" : "")
			: $"{HandsProcessedCount} {MainWindow.Hands}, {Speed.Rounded()} {MainWindow.HandsPerSecond}"
			+ (DuplicatesCount > 0 ? $", {DuplicatesCount} {MainWindow.Duplicates}" : "");
	}
}
