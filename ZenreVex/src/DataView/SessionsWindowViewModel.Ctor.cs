using Common;
using ZenreVex.Config;
using ZenreVex.Database;

namespace ZenreVex.DataView
{
    public partial class SessionsWindowViewModel
    {
        /// <summary>
        /// Mode and date range as ConfigSessions remembers them; applying a new range reloads.
        /// </summary>
        public SessionsWindowViewModel()
        {
            mRepository = Workflow.Get<PlayersRepository>();
            isTourneysMode = ConfigSessions.I.IsTourniesSessionsSelected;
            var range = ConfigSessions.I.DateRange;
            CashSessions = new CashSessionsViewModel { ReportDateRange = range };
            TournamentSessions = new TournamentSessionsViewModel { ReportDateRange = range };
            DateRange = new ReportDateRangeViewModel { LastAppliedDateRange = range };
            DateRange.SetModel(range);
            DateRange.DateRangeChanged += SetDateRange;
            NavigationMenu = new NavigationMenuViewModel("Sessions");
            PlayerDialog = new PlayerDialogViewModel(this);
        }

        /// <summary>Loads the sessions of the player or alias last shown.</summary>
        public void SelectLastPlayer() => PlayerDialog.SelectLast(ConfigSessions.I.LastSelectedPlayer, ConfigSessions.I.LastSelectedAliasId);
    }
}
