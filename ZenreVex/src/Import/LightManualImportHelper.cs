/*
 * Imports poker hand histories and tournament summaries, from files or from raw text, into the
 * database. The constructor gets shared repositories, opens the COPY writers and clears the
 * hand-history consistency flag; Dispose calls Deinit, which flushes player stats, widens the
 * stored date range, sets the flag again, reports to the observer and closes the writers.
 * ImportFromFiles picks a parser for each file and passes the parsed hands to ImportHands, which
 * skips outdated and duplicate hands and writes the rest. The imported count and the min/max dates
 * are fields shared by all of these calls, so the order of use is: construct, import, then
 * dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;
using JetBrains.Annotations;

namespace ZenreVex.Import
{
	public class LightManualImportHelper : IDisposable
	{
		private CancellationToken cancellationToken;
		private readonly PlayersBaseStatsRepository playersBaseStatsRepository;
		private readonly CheckDuplicates checkDuplicates;
		/// <summary>
		/// Reset to zero by each public import entry point and raised by ImportHands, so in
		/// ImportFromFiles it sums the hands over all files.
		/// </summary>
		private int imported;
		/// <summary>
		/// Sentinel starting values; Deinit only writes a date back once it has moved off its
		/// sentinel. These are never reset, so they cover every import made during this helper's
		/// lifetime.
		/// </summary>
		private DateTime minDate = DateTime.MaxValue;
		private DateTime maxDate = DateTime.MinValue;
		private readonly LightImportObserver observer;
		private readonly DateTime lowerBound;
		private readonly int heroId;
		private SaveHandLightServiceCopyIn saveHandLightServiceCopyIn;
		private SaveTournamentSummaryCopyIn saveTournamentSummaryService;
		private TournamentSummaryDuplicatesService tournamentSummaryDuplicatesService;

		public CancellationToken CancellationToken
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => cancellationToken;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => cancellationToken = value;
		}

		public LightManualImportHelper(LightImportObserver observer, DateTime lowerBound, int heroId)
		{
			this.observer = observer;
			this.lowerBound = lowerBound;
			this.heroId = heroId;
			playersBaseStatsRepository = Workflow.Get<PlayersBaseStatsRepository>();
			checkDuplicates = Workflow.Get<CheckDuplicates>();
			Init();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Init()
		{
			// Stays false for the whole import until Deinit sets it back to true.
			DatabaseService.IsHandHistoryConstistent = false;
			saveHandLightServiceCopyIn = new SaveHandLightServiceCopyIn(heroId);

			saveTournamentSummaryService = new SaveTournamentSummaryCopyIn(heroId);
			tournamentSummaryDuplicatesService = new TournamentSummaryDuplicatesService();
			checkDuplicates.Reset();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int ImportFromFiles([NotNull] IEnumerable<string> files)
		{
			imported = 0;
			var tournamentSummariesImported = 0;
			try
			{
				foreach (var file in files)
				{
					if(CancellationToken.IsCancellationRequested)
						break;

					// A file that was already recorded as imported is reported and skipped.
					if (ImportedFilesService.IsFileImportedOrCatch(file, true))
					{
						observer.OnDuplicateFile();
						continue;
					}

					var outdatedCount = 0;
					var handled = false;
					if (FileHelper.IsInXmlFormat(file))
					{
						handled = true;
						outdatedCount = ImportHands(HandsFromFilesProvider.GetHhFromIpokerFile(file).NotNull()
							.AsParallel()
							.WithCancellation(CancellationToken)
							.Select(x => ParseLightHelper.ParseLightOrCatch(x, Rooms.IPoker))
							.NotNull());
					}
					else if (TournamentSummaryParseHelper.IsTournamentSummary(file.GetJustFileName()))
					{
						var text = File.ReadAllText(file).Trim();
						var tournamentSummaryParser = TournamentSummaryParseHelper.ParseOrCatch(text);
						if (tournamentSummaryParser != null)
						{
							handled = true;
							tournamentSummariesImported += ImportTournamentSummary(text, tournamentSummaryParser) ? 1 : 0;
						}
					}

					// Anything not handled above falls back to the generic enumerator, including a
					// file with a tournament summary name whose text did not parse.
					if(!handled)
					{
						using var hhEnumerator = new HhFromFileEnumerator(file);
						IEnumerable<HhStrokes?> hhEnum = hhEnumerator.ToHhStrokesEnumeration()
							.NotNull();

						try
						{
							outdatedCount = ImportHands(hhEnum.AsParallel()
								.WithCancellation(CancellationToken)
								.Select(x => ParseLightHelper.ParseLightOrCatch(x.Hh, x.Strokes)).NotNull());
						}
						catch (OperationCanceledException)
						{
							// Cancellation leaves the loop without reporting the file or marking
							// it imported.
							break;
						}
					}

					if (CancellationToken.IsCancellationRequested)
						break;

					observer.OnFileProcessed(file);
					// Any hand older than lowerBound keeps the file unmarked, so a later call sees
					// it as not imported; a summary-only file leaves outdatedCount at 0 and is
					// marked.
					if (outdatedCount == 0)
						ImportedFilesService.MarkFileAsImported(file);
				}
			}
			catch (OperationCanceledException)
			{}
			finally
			{
				// Runs in finally, so summaries written before a cancellation are still counted.
				if (tournamentSummariesImported > 0)
					Workflow.Get<UnbuiltTournamentSummariesProvider>().IncrementSummariesCount(tournamentSummariesImported);
			}

			return imported;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int ImportFromHandHistory([NotNull] IEnumerable<string> handhistories)
		{
			imported = 0;
			try
			{
				ImportHands(handhistories
					.AsParallel()
					.WithCancellation(CancellationToken)
					.Select(x => ParseLightHelper.ParseLightOrCatch(x))
					.NotNull());
			}
			catch (OperationCanceledException)
			{}

			return imported;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int ImportHands(IEnumerable<HandLightParseResult?> hands)
		{
			// Enumerates by hand so that exceptions thrown from MoveNext, including PLINQ
			// AggregateExceptions, are caught inside the loop, reported, and the loop calls
			// MoveNext again.
			var it = hands.GetEnumerator();
			HandLightParseResult? handLight = null;

			var outdatedCount = 0;

			while (true)
			{
				try
				{
					if (CancellationToken.IsCancellationRequested || !it.MoveNext())
						break;
					// A parse result carries its failure; rethrowing sends it to the matching
					// catch below.
					if (it.Current.Error != null)
						throw it.Current.Error;
					
					handLight = it.Current;

					// DatePlayed is nullable; a null date compares false here, so it is not
					// counted as outdated.
					if(handLight.DatePlayed < lowerBound)
					{
						outdatedCount++;
						observer.OnOutdatedHand(handLight);
						continue;
					}

					// Player base stats are updated only for hands that are new to the database.
					if (!checkDuplicates.DoesHandsExistsInDb(handLight.Room, handLight.GameNumber))
					{
						handLight.PlayersParseData.ForEach(x =>
							playersBaseStatsRepository.UpdateBaseStats(
								x.Nickname, handLight.Room, x.DidVpip, x.DidPfr, x.HadVpipOpp, x.DidLimp, x.HadLimpOpp));

						saveHandLightServiceCopyIn.Write(handLight);
						observer.OnHandImported(handLight);
						imported++;
						if(handLight.DatePlayed < minDate)
							minDate = handLight.DatePlayed ?? DateTime.Now;
						if (handLight.DatePlayed > maxDate)
							maxDate = handLight.DatePlayed ?? DateTime.Now;
					}
					else
					{
						observer.OnDuplicate(handLight);
					}
				}
				catch (OperationCanceledException){}
				catch (AggregateException e)
				{
					foreach (var exception in e.InnerExceptions)
					{
						// For other exceptions handLight still holds the last hand taken from the
						// enumerator, which may be an earlier hand than the failing one.
						if(exception is HandParsingException ex)
							observer.OnError(ex.Hh);
						else
						{
							observer.OnError(handLight?.HH.ToString());
							LogSessions.Import.LogExceptionUnique("in ImportHelper.ImportLightHands", exception, null, Level.Warning);
						}
					}
				}
				catch(HandParsingException ex)
				{
					observer.OnError(ex.Hh);
				}
				catch (Exception e)
				{
					observer.OnError(handLight?.HH.ToString());
					LogSessions.Import.LogExceptionUnique("in ImportHelper.ImportLightHands", e, null, Level.Warning);
				}
			}

			return outdatedCount;
		}

		/// <summary>
		/// Returns true only when the summary was written; a duplicate, an outdated start date or
		/// an exception returns false, and each outcome is reported to the observer. A null
		/// StartDate compares false against lowerBound, so it is written.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[ContractAnnotation("parseData:null => false;summaryText:null => false")]
		public bool ImportTournamentSummary([NotNull] string summaryText,
			[NotNull] TournamentSummaryParseData parseData)
		{
			try
			{
				DateTime? dateTime;
				if (tournamentSummaryDuplicatesService.IsImported(parseData.TournamentId,
					parseData.Room))
				{
					observer.OnTournamentSummaryDuplicate();
				}
				else
				{
					dateTime = parseData.StartDate;

					if (dateTime < lowerBound)
					{
						observer.OnTournamentSummaryOutdated();
					}
					else
					{
						saveTournamentSummaryService.Write(new TournamentSummarySaveData
						{
							ParseData = parseData,
							SummaryText = summaryText
						});
						observer.OnTournamentSummaryImported();
						return true;
					}
				}
			}
			catch (Exception e)
			{
				observer.OnTournamentSummaryError();
				
				LogSessions.Import.LogExceptionUnique("in LightManualImportHelper.ImportTournamentSummary", e, null, Level.Warning);
			}

			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Deinit()
		{
			// Flushing stats has no progress to show, so the observer is flagged for that step.
			observer.PerformingProgresslessOperation = true;
			playersBaseStatsRepository.FlushChanges();

			// The stored range is only widened. For example, stored max 2 March and new max 5
			// March gives 5 March, while a new max of 1 March leaves it unchanged.
			if(maxDate != DateTime.MinValue && DatabaseService.MaxDatePlayed < maxDate)
				DatabaseService.MaxDatePlayed = maxDate;
			if(minDate != DateTime.MaxValue && DatabaseService.MinDatePlayed > minDate)
				DatabaseService.MinDatePlayed = minDate;

			DatabaseService.IsHandHistoryConstistent = true;
			observer.PerformingProgresslessOperation = false;
			observer.OnOperationChanged();

			// The token chooses between the stopped and completed outcomes.
			if (CancellationToken.IsCancellationRequested)
				observer.OnStopped();
			else
				observer.OnCompleted();

			saveHandLightServiceCopyIn.Dispose();
			saveTournamentSummaryService.Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			Deinit();
		}
	}
}
