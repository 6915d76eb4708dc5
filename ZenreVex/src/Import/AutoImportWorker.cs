using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Import.Providers.HandsFromFiles;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.PokerMaster;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
	/// <summary>
	/// Watches the hand-history folders of the settings (ConfigHeronames.HandHistoryFolders and the
	/// PokerMaster folder, subfolders included) by polling, and stores the hands written since the
	/// start: a text hand once a blank line follows it or the file has not grown for a pass (LiveHhSaver
	/// writes the blank lines before a hand), an iPoker file's games whenever it changes
	/// (those already stored are skipped as duplicates). A file that appears later is read whole.
	/// Once the database services are up, the new hands are built at once and stored with import
	/// number 0, which the BuildStats worker leaves out; each is then published as HandAutoImported.
	/// </summary>
	public class AutoImportWorker
	{
		private static readonly Regex BlankLineRegex = new Regex(@"\n[ \t\r]*\n", RegexOptions.RightToLeft);
		private readonly Dictionary<string, long> offsets = new Dictionary<string, long>();
		private readonly Dictionary<string, long> seenLengths = new Dictionary<string, long>();
		private CancellationTokenSource cancellation;

		public static bool IsStarted { get; private set; }

		public TimeSpan PollInterval = TimeSpan.FromSeconds(1);

		public void Start()
		{
			lock (offsets)
			{
				if (IsStarted)
					return;
				offsets.Clear();
				foreach (var file in GetFiles())
					offsets[file] = new FileInfo(file).Length;
				cancellation = new CancellationTokenSource();
				IsStarted = true;
			}

			var token = cancellation.Token;
			Task.Factory.StartNew(() => Run(token), TaskCreationOptions.LongRunning);
		}

		public void Stop()
		{
			lock (offsets)
			{
				if (!IsStarted)
					return;
				cancellation.Cancel();
				IsStarted = false;
			}
		}

		private void Run(CancellationToken token)
		{
			while (!token.WaitHandle.WaitOne(PollInterval))
			{
				try
				{
					ImportNewHands();
				}
				catch (Exception e)
				{
					LogSessions.AutoImport.LogExceptionUnique("in AutoImportWorker.Run", e, null, Level.Warning);
				}
			}
		}

		/// <summary>One pass over the folders; returns the hands stored.</summary>
		public int ImportNewHands()
		{
			lock (offsets)
			{
				string pokerMasterFolder = Path.GetFullPath(ConfigPokerMaster.I.HhDirectory);
				return GetFiles().Sum(file => Import(ReadNewHands(file),
					Path.GetFullPath(file).StartsWith(pokerMasterFolder, StringComparison.OrdinalIgnoreCase) ? Rooms.PokerMaster : (Rooms?)null));
			}
		}

		private static IEnumerable<string> GetFiles()
		{
			return ConfigHeronames.I.HandHistoryFolders.Select(x => x.Path).Append(ConfigPokerMaster.I.HhDirectory)
				.Where(Directory.Exists).Distinct()
				.SelectMany(x => Directory.EnumerateFiles(x, "*", SearchOption.AllDirectories))
				.Where(HandHistoryFilesHelper.HasHandHistoryFileExtension).ToList();
		}

		private List<string> ReadNewHands(string file)
		{
			long length = new FileInfo(file).Length;
			offsets.TryGetValue(file, out var offset);
			if (length == offset)
				return new List<string>();
			if (length < offset)
				offset = 0;
			bool settled = seenLengths.TryGetValue(file, out var seen) && seen == length;
			seenLengths[file] = length;
			if (FileHelper.IsInXmlFormat(file))
			{
				offsets[file] = length;
				return HandsFromFilesProvider.GetHhFromIpokerFile(file).ToList();
			}

			byte[] bytes;
			using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				stream.Seek(offset, SeekOrigin.Begin);
				bytes = new byte[length - offset];
				bytes = bytes.Take(stream.Read(bytes, 0, bytes.Length)).ToArray();
			}

			string text = Encoding.UTF8.GetString(bytes);
			var blankLine = BlankLineRegex.Match(text);
			if (!settled && !blankLine.Success)
				return new List<string>();
			if (!settled)
				text = text.Substring(0, blankLine.Index + blankLine.Length);
			offsets[file] = offset + Encoding.UTF8.GetByteCount(text);
			using (var enumerator = new HhFromFileEnumerator(new StringReader(text)))
				return enumerator.ToHhStrokesEnumeration().Select(x => x.Hh).ToList();
		}

		private static int Import(List<string> hhs, Rooms? room)
		{
			if (hhs.Count == 0)
				return 0;
			var observer = new StoredHandsObserver();
			observer.OnStarted();
			var buildStatsHelper = GetBuildStatsHelper();
			int importNumber = buildStatsHelper != null ? 0 : DatabaseService.GetIntValue(DatabaseService.ImportNumberKey);
			using (var helper = new LightManualImportHelper(observer, DateTime.MinValue, importNumber))
				helper.ImportHands(hhs.Select(x => ParseLightHelper.ParseLightOrCatch(x, room)).NotNull());
			if (observer.Stored.Count == 0)
				return 0;

			DatabaseService.IncrementValue(DatabaseService.HhCountKey, observer.Stored.Count);
			using (var connection = ConnectionProvider.Open())
				foreach (var light in observer.Stored.OrderBy(x => x.DatePlayed))
				{
					int id = (int)connection.Scalar("SELECT max(hh_id) FROM handhistory WHERE room_id = @p0 AND gamenumber = @p1", (short)light.Room, light.GameNumber);
					var hand = Hand.FromHandHistory(light.HH, null, null, light.Room);
					if (hand == null)
						continue;
					hand.IdInDatabase = id;
					try
					{
						buildStatsHelper?.HandleHand(hand, true, true);
					}
					catch (HandHandlingException)
					{
						// Logged by HandleHand; the hand stays without statistics.
					}
					Workflow.EventAggregator.GetEvent<HandAutoImported>().Publish(hand);
				}

			if (buildStatsHelper != null)
				DatabaseService.IncrementValue(DatabaseService.BuiltHandsCountKey, observer.Stored.Count);

			return observer.Stored.Count;
		}

		/// <summary>Null until the database services that building needs are registered.</summary>
		private static BuildStatsHelper GetBuildStatsHelper()
		{
			if (!Workflow.IsInitialized<BuildStatsHelper>() && Workflow.IsInitialized<PreparedFiltersRepository>())
				Workflow.RegisterInstance(new BuildStatsHelper());
			return Workflow.Get<BuildStatsHelper>();
		}

		private class StoredHandsObserver : LightImportFromHandsObserver
		{
			public readonly List<HandLightParseResult> Stored = new List<HandLightParseResult>();

			public override void OnHandImported(HandLightParseResult hand)
			{
				base.OnHandImported(hand);
				Stored.Add(hand);
			}
		}
	}
}
