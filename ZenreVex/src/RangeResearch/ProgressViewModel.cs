using Common;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// The progress of a report build for the view: working while building or saving, the share
    /// of the players checked, and the counts so far.
    /// </summary>
    public class ProgressViewModel : ObservableObject
    {
        private readonly RangeReportBuildObserver observer;

        public ProgressViewModel(RangeReportBuildObserver observer)
        {
            this.observer = observer;
            observer.Changed += () =>
            {
                RaisePropertyChanged(nameof(IsWorking));
                RaisePropertyChanged(nameof(Percents));
                RaisePropertyChanged(nameof(Text));
            };
        }

        public bool IsWorking => observer.IsBuilding || observer.IsSaving;

        public double Percents => observer.PlayersCount == 0 ? 0 : observer.PlayersProcessedWhileFinding * 100.0 / observer.PlayersCount;

        public string Text => $"{observer.LoadedPlayers}/{observer.FoundPlayers}/{observer.PlayersProcessedWhileFinding} {Properties.RangeResearch.PlayersFound}, {observer.HandsProcessed} {Properties.RangeResearch.HandsProcessed}";
    }
}
