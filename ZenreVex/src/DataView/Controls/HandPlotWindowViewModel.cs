using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Replayer;

namespace ZenreVex.DataView.Controls
{
    /// <summary>
    /// The hand plot of one hand (replayer, street rows, players with their base stats) and the
    /// stepping to the previous and next hand of its list.
    /// </summary>
    public class HandPlotWindowViewModel : ObservableObject
    {
        private readonly IHandPlotNavigationProvider navigationProvider;
        private readonly PlayersBaseStatsRepository statsRepository;
        private Hand hand;

        public HandPlotOptions Options { get; }
        public ReplayerHandViewModel Replayer { get; private set; }
        public List<StreetHandPlotInfo> Streets { get; private set; }
        public List<HandPlotPlayerRow> Players { get; private set; }
        /// <summary>
        /// Rebuilt on every read. Pots are shown in big blinds or in money, depending on the
        /// options, to at most two decimals.
        /// </summary>
        public List<string> StreetRows => Streets.Select(x => $"{x.Street}: {x.Board}  pot {(Options.ShowAmountsInBb ? x.PotInBb : x.Pot):0.##}, {x.PlayersCount} players").ToList();

        public Hand Hand
        {
            get => hand;
            // The value must not be null. All derived lists are rebuilt before any change is
            // raised, so listeners never see a new hand with old rows.
            private set
            {
                hand = value;
                Streets = value.StreetDatas.Select(StreetHandPlotInfo.FromStreetData).ToList();
                // Stats are looked up only when the options ask for them and a repository was
                // given; otherwise rows have none.
                Players = value.Players.Select(x => new HandPlotPlayerRow(x, Options.ShowPlayersStats ? statsRepository?.Get(x.Nickname, value.Room) : null)).ToList();
                Replayer = ReplayerHandViewModelFactory.Create(value, Options.HighlightedPlayer);
                RaisePropertyChanged(nameof(Hand));
                RaisePropertyChanged(nameof(Streets));
                RaisePropertyChanged(nameof(StreetRows));
                RaisePropertyChanged(nameof(Players));
                RaisePropertyChanged(nameof(Replayer));
                RaisePropertyChanged(nameof(Title));
            }
        }

        /// <summary>
        /// Reads the hand field, so it is valid only once Hand has been set.
        /// </summary>
        public string Title => $"{hand.Room} #{hand.GameNumber}, {hand.DatePlayed:dd.MM.yyyy HH:mm}";

        /// <summary>
        /// A new command is made on each read. Both commands stay disabled without a navigation
        /// provider.
        /// </summary>
        public ICommand PreviousCommand => new RelayCommand(() => Show(navigationProvider.Previous()), () => navigationProvider?.HasPrevious == true);
        public ICommand NextCommand => new RelayCommand(() => Show(navigationProvider.Next()), () => navigationProvider?.HasNext == true);

        public HandPlotWindowViewModel(Hand hand, IHandPlotNavigationProvider navigationProvider, HandNotes notes,
            PlayersBaseStatsRepository statsRepository, HandPlotOptions options)
        {
            this.navigationProvider = navigationProvider;
            this.statsRepository = statsRepository;
            // Options must be set before Hand, because the Hand setter reads them.
            Options = options ?? new HandPlotOptions();
            Hand = hand;
        }

        private void Show(Hand next)
        {
            // A null from the provider leaves the current hand shown.
            if (next != null)
                Hand = next;
        }
    }

    public class HandPlotPlayerRow
    {
        public string Nickname { get; }
        public Positions Position { get; }
        public double Stack { get; }
        public double Won { get; }
        public BaseStats Stats { get; }

        public HandPlotPlayerRow(PlayerInHand player, BaseStats stats)
        {
            Nickname = player.Nickname;
            Position = player.Position;
            Stack = player.InitialStacksize;
            Won = player.AmountWonInHand;
            Stats = stats;
        }

        public override string ToString()
        {
            // Adding null to the string adds nothing, so a row without stats ends after the won
            // amount.
            return $"{Position} {Nickname} {Stack:0.##} won {Won:0.##}" + (Stats != null ? $" VPIP {Stats.Vpip:0} PFR {Stats.Pfr:0} ({Stats.Hands})" : null);
        }
    }
}
