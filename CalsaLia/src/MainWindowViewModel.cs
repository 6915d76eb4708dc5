using System;
using System.Windows.Input;
using ClientServerCommon;
using Common;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.RangeResearch;
using ZenreVex.Replayer;

namespace CalsaLia
{
    /// <summary>
    /// The main window: the trial/subscription state, the manual import, the news feed, a newer version and the
    /// navigation to the editors and the other windows (each opened only when its command runs).
    /// </summary>
    public class MainWindowViewModel
    {
        public NewsFeedViewModel NewsFeed { get; } = new NewsFeedViewModel();

        /// <summary>The manual import in the window's centre (ImportView).</summary>
        public ImportViewModel Import { get; } = new ImportViewModel();

        /// <summary>
        /// The trial or subscription that the vendor server granted at start (LicenseProvider), by the rule of
        /// LicenseProvider.Hits: an active, unexpired subscription, else an active trial.
        /// </summary>
        public string SubscriptionState
        {
            get
            {
                SubscriptionInfo subscription = LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(LicenseProvider.Decryptor);
                if (subscription != null && subscription.IsActive && subscription.DateEnds > DateTime.Now)
                    return $"Subscription active until {subscription.DateEnds:d}";
                TrialInfo trial = LicenseProvider.TrialInfoAnswer?.TrialInfo(LicenseProvider.Decryptor);
                if (trial != null && trial.IsActive)
                    return $"Trial active, {trial.DaysLeft:0} days left";
                return "No active trial or subscription";
            }
        }

        /// <summary>The newer version that the vendor server names (VersionProvider.VersionInfo); null when there is none.</summary>
        public string NewVersion
        {
            get
            {
                string current = VersionProvider.VersionInfo?.CurrentVersion;
                return Version.TryParse(current, out Version version) && version > VersionProvider.VersionString
                    ? $"Version {current} is available." : null;
            }
        }

        /// <summary>
        /// The HUD profiles; Edit opens the selected one in the popup/HUD editor.
        /// </summary>
        public ICommand OpenHudEditorCommand { get; } = new RelayCommand(() => MultiEntityEditorWindow.ShowFor<HudProfile>());

        /// <summary>
        /// The popup profiles; Edit opens the selected one in the popup/HUD editor.
        /// </summary>
        public ICommand OpenPopupEditorCommand { get; } = new RelayCommand(() => MultiEntityEditorWindow.ShowFor<PopupProfile>());

        /// <summary>
        /// The filters; Edit opens the selected one in the filter editor.
        /// </summary>
        public ICommand OpenFilterEditorCommand { get; } = new RelayCommand(() => MultiEntityEditorWindow.ShowFor<Filter>());

        public ICommand OpenSettingsCommand { get; } = new RelayCommand(() => SettingsWindow.ShowWindow());

        public ICommand OpenRangeResearchCommand { get; } = new RelayCommand(() => RangeResearchWindow.ShowWindow());

        public ICommand OpenReportsCommand { get; } = new RelayCommand(() => ReportsWindow.ShowWindow());

        public ICommand OpenSessionsCommand { get; } = new RelayCommand(() => SessionsWindow.ShowWindow());

        public ICommand OpenPlayersCommand { get; } = new RelayCommand(() => PlayersListView.ShowWindow());

        public ICommand OpenReplayerCommand { get; } = new RelayCommand(() => Workflow.Get<IReplayerService>().ShowReplayer());
    }
}
