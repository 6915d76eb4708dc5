/*
 * Runs the application's start-up sequence and reports each stage to an ILoadStatusObserver. It
 * checks for administrator rights, then obtains a working PostgreSQL database and updates it. Next
 * it initializes the module and gets a key from the server, after which it checks the client
 * version and fetches licence and PokerMaster licence answers into static providers, recording
 * telemetry along the way. LoadAsync returns true only if every stage completes; each early exit
 * returns false. ComponentLoad is a shorter synchronous path that starts the bundled server if
 * needed and initializes the module, with no server, version or licence steps.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using ClientServerCommon;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Common.Providers;
using ZenreVex.Database;
using ZenreVex.Live;
using ZenreVex.Model;
using ZenreVex.PokerMaster;
using ZenreVex.Telemetry;
using Common;

namespace ZenreVex
{
	public class Loader
	{
		/// <summary>
		/// Restarted at the very beginning of each LoadAsync call, so its elapsed time covers the
		/// whole load from that point.
		/// </summary>
		public static Stopwatch LoadingClock;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static async Task<bool> LoadAsync(ILoadStatusObserver observer)
		{
			LoadingClock = Stopwatch.StartNew();

			LogSessions.Enable();
			LogSessions.OnStart();

			// Without administrator rights, the user is told, an event is tracked and shutdown is
			// requested before any database or network work begins.
			if (!WindowsRolesHelper.IsAdministrator())
			{
				MessageBox.Show("Please, start application from Administrator. (Right click on CalsaLia's icon -> Run as Administrator)");
				Telemetric.Main.TrackEvent(TeleEvents.RunNotFromAdmin);
				ApplicationHelper.ShutDown();
				return false;
			}

			observer.OnStatusChanged("Connecting to database...");
			Session session = LogSessions.Config;
			session.LogString("ConfigDbServer", JsonHelper.Serialize(ConfigDbServer.I));
			session.LogString("ConfigGameTypes", JsonHelper.Serialize(ConfigGameTypes.I));

			// While the configured database can't be opened or made, the database dialog offers
			// another; the chosen one is saved as the custom server. Cancel ends the start.
			while (!await DatabaseLoader.TryLoadAsync(observer))
			{
				// Passing true to ChooseCustomServer and getting false back (the dialog was
				// cancelled) ends loading, so no later step runs.
				if (!DatabaseLoader.ChooseCustomServer(new DatabaseDialogServiceService(), true))
					return false;
			}

			if (!ConfigDbServer.I.IsUsingCustomServer)
			{
				// The check runs off the calling thread and yields true only for a database that
				// exists but is not built. For example, a database left half-made by an earlier
				// run is dropped, then created fresh below.
				Task<bool> task = Task.Factory.StartNew(() => PgDatabaseHelper.DatabaseExists(ConfigDbServer.I.DatabaseName, ConfigDbServer.I.ServerConnection) &&
				                                               !DatabaseService.IsBuilt(ConfigDbServer.I.ServerConnection, ConfigDbServer.I.DatabaseName));

				await task;

				// The task was awaited above, so reading Result here does not block.
				if (task.Result)
				{
					PgDatabaseHelper.DropDatabase(ConfigDbServer.I.ServerConnection, ConfigDbServer.I.DatabaseName);
				}

				// This block runs only for the configured server, never for a custom one. A custom
				// database is therefore neither dropped nor created here.
				await DatabaseLoader.CreateDatabaseIfNotExists(ConfigDbServer.I.DatabaseName, ConfigDbServer.I.ServerConnection, observer);
			}

			// Set connection string preferences to application.
			ConnectionProvider.IConnectionProvider = ConfigDbServer.I;

			// The connection provider is assigned before the schema update runs, and the update
			// itself runs on a background task.
			await Task.Factory.StartNew(DatabaseService.UpdateDatabase);

			string ans = PgDatabaseHelper.GetVersion();
			session = LogSessions.Database;
			session.LogString("PostgreSQL version", ans);
			Telemetric.SetContextProperty(TeleProperties.PgVersion, ans);

			observer.OnStatusChanged("Loading application...");
			await Task.Factory.StartNew(() =>
			{
				ZenreVexModule zenreVexModule = new ZenreVexModule();
				zenreVexModule.Initialize(null);
				// These update runners run in a fixed order, inside the same background task as
				// module initialization, so they come after Initialize.
				UpdateFirstRunner.Run(new Update3_1_17());
				UpdateFirstRunner.Run(new Update3_2_1_177());
				UpdateFirstRunner.Run(new Update3_2_1_208());
			});

			ZenreVexModule.OverrideMetadata();

			// The observer is put into the connection-lost state until the key request below
			// completes. OnReconnected then clears that state.
			observer.OnConnectionLost();
			EncryptedMessageSender encryptedMessageSender = Workflow.Get<EncryptedMessageSender>();
			// The resolved sender is registered back with Workflow, and this one instance is used
			// for every request that follows.
			Workflow.RegisterInstance(encryptedMessageSender);

			await encryptedMessageSender.RequestKeyUntilConnectedAsync(observer);

			observer.OnReconnected();
			session = LogSessions.Main;
			session.LogMessage("Connected to server");

			VersionInfo versionInfo = await encryptedMessageSender.RequestUntilConnectedAsync(new VersionInfoRequest
			{
				CurrentClientVersion = VersionProvider.VersionString.ToString()
			}, observer);

			// An unsupported client shows a message for three seconds and stops. A required update
			// whose version differs from the local one downloads the update and also stops.
			if (versionInfo.IsUnsupported)
			{
				observer.OnStatusChanged(Properties.MainWindow.UnsupportedVersion);
				await Task.Delay(3000);
				return false;
			}

			if (versionInfo.IsRequired && versionInfo.CurrentVersion != VersionProvider.VersionString.ToString())
			{
				observer.OnStatusChanged(Properties.MainWindow.DownloadingRequiredUpdate);
				await UpdateHelper.DownloadAndUpdate(new DownloadProgressObserver());
				return false;
			}

			VersionProvider.VersionInfo = versionInfo;

			// Read external links
			ExternalUrlProvider.ReadLinksFromVersionInfo(versionInfo);

			// The absence of a serial key picks the trial path; a serial key picks the
			// subscription path. Either way, the Decryptor is stored because each answer's fields
			// are read through it.
			if (!SerialKeyProvider.SerialKey.HasValue)
			{
				Telemetric.SetContextProperty(TeleProperties.HasSerialKey, false);

				LicenseProvider.TrialInfoAnswer = await encryptedMessageSender.RequestUntilConnectedAsync(new TrialInfoRequest(), observer);
				LicenseProvider.Decryptor = encryptedMessageSender.Decryptor;

				Telemetric.SetContextProperty(TeleProperties.HasActiveTrial, LicenseProvider.TrialInfoAnswer.TrialInfo(LicenseProvider.Decryptor).IsActive);
				Telemetric.SetContextProperty(TeleProperties.HasExpiredTrial, !LicenseProvider.TrialInfoAnswer.TrialInfo(LicenseProvider.Decryptor).IsActive);
				Telemetric.Main.TrackMetric(TeleMetrics.TrialDaysLeft, LicenseProvider.TrialInfoAnswer.TrialInfo(LicenseProvider.Decryptor).DaysLeft);
			}
			else
			{
				Telemetric.SetContextProperty(TeleProperties.HasSerialKey, true);

				LicenseProvider.LicenseInfoAnswer = await encryptedMessageSender.RequestUntilConnectedAsync(new LicenseInfoRequest(), observer);
				LicenseProvider.Decryptor = encryptedMessageSender.Decryptor;

				// SubscriptionInfo may be null, and then none of the subscription telemetry is
				// set. For an active subscription that ends 10 days from now, the metric is about
				// 10.
				if (LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(LicenseProvider.Decryptor) != null)
				{
					if (LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).IsActive)
					{
						Telemetric.SetContextProperty(TeleProperties.HasActiveSubscription, true);
						TimeSpan left = LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).DateEnds - DateTime.Now;
						Telemetric.Main.TrackMetric(TeleMetrics.DaysSubscriptionLeft, left.TotalDays);
					}
					else
					{
						Telemetric.SetContextProperty(TeleProperties.HasExpiredSubsctiption, true);
						// For an expired subscription, the same metric receives the positive
						// number of days since DateEnds.
						TimeSpan passed = DateTime.Now - LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).DateEnds;
						Telemetric.Main.TrackMetric(TeleMetrics.DaysSubscriptionLeft, passed.TotalDays);
					}
				}

				if (LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(LicenseProvider.Decryptor) != null)
				{
					Telemetric.SetContextProperty(TeleProperties.NLMaxBB, LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).NlCashMaxBb);
					Telemetric.SetContextProperty(TeleProperties.LimMaxBB, LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).LimCashMaxBb);
					Telemetric.SetContextProperty(TeleProperties.TrnyMaxBuyIn, LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).MaxBuyinInCents);
				}
			}

			// These removals run after the licence answers are stored and before the PokerMaster
			// request.
			ModelModule.RemoveHighlyLockedMultiEntities<HudProfile>();
			ModelModule.RemoveHighlyLockedMultiEntities<PopupProfile>();

			PokerMasterLicenseAnswer pokerMasterLicense = await encryptedMessageSender.RequestUntilConnectedAsync(new PokerMasterLicenseRequest(), observer);
			PokerMasterLicenseProvider.PokerMasterLicenseAnswer = pokerMasterLicense;

			if (pokerMasterLicense != null)
			{
				pokerMasterLicense.Log(LogSessions.PokerMaster, LicenseProvider.Decryptor);
				// With no trial info, both properties are null and the days metric falls back to
				// 0.
				Telemetric.SetContextProperty(TeleProperties.HasActivePokerMasterTrial, pokerMasterLicense.TrialInfo(LicenseProvider.Decryptor)?.IsActive);
				Telemetric.SetContextProperty(TeleProperties.HasExpiredPokerMasterTrial, !pokerMasterLicense.TrialInfo(LicenseProvider.Decryptor)?.IsActive);
				Telemetric.Main.TrackMetric(TeleMetrics.DaysPokerMasterTrialLeft, pokerMasterLicense.TrialInfo(LicenseProvider.Decryptor)?.DaysLeft ?? 0d);

				PokerMasterSubscriptionInfo subscriptionInfo = pokerMasterLicense.PokerMasterSubscriptionInfo(LicenseProvider.Decryptor);
				if (subscriptionInfo != null)
				{
					// The relevant-to-user flag is set and saved only when subscription info
					// exists. An inactive subscription sets it too.
					ConfigPokerMaster.I.IsRelevantToUser = true;
					ConfigPokerMaster.I.Save();
					Telemetric.SetContextProperty(TeleProperties.HasActivePokerMasterSubscription, subscriptionInfo.IsActive);
					Telemetric.SetContextProperty(TeleProperties.PokerMasterSubscriptionType, subscriptionInfo.IsHyper ? "HYPER" : "STANDARD");
					Telemetric.Main.TrackMetric(TeleMetrics.DaysPokerMasterSubscriptionLeft, subscriptionInfo.DaysLeft);
				}
			}
			else
			{
				session = LogSessions.PokerMaster;
				session.LogMessage("PokerMaster license is NULL");
			}

			// The live module is initialized last, on the thread pool, and true is returned only
			// once that finishes.
			await Task.Run(() =>
			{
				LiveModule liveModule = new LiveModule();
				liveModule.Initialize();
			});

			return true;
		}

		/// <summary>	Component load. </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ComponentLoad()
		{
			LogSessions.Enable();

			LogSessions.OnStart();

			global::Common.CommonModule commonModule = new global::Common.CommonModule();
			commonModule.Initialize();

			// The bundled server is started only when it is not already active for the configured
			// data directory.
			if (!PgBundledServerHelper.IsServerActive(ConfigDbServer.I.DataDirectory, LogSessions.Database))
			{
				PgBundledServerHelper.StartServer(ConfigDbServer.I.DataDirectory, ConfigDbServer.I.BundledServerConnection.Port, null);
			}

			ConnectionProvider.IConnectionProvider = ConfigDbServer.I;

			// Proto metadata is loaded before the module initializes, and OverrideMetadata is
			// applied after it, matching the order LoadAsync uses for OverrideMetadata.
			ModelModule.LoadProtoMetadata();
			ZenreVexModule zenreVexModule = new ZenreVexModule();
			zenreVexModule.Initialize(null);
			ZenreVexModule.OverrideMetadata();
		}
	}
}
