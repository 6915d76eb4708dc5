using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.RangeResearch;
using ZenreVex.Replayer;

namespace CalsaLia
{
    /// <summary>
    /// The main window: the news feed and the navigation to the editors and the other windows
    /// (each opened only when its command runs).
    /// </summary>
    public class MainWindowViewModel
    {
        public NewsFeedViewModel NewsFeed { get; } = new NewsFeedViewModel();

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
