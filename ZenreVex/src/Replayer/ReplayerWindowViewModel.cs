using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Common;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.DataView.HandList;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// The replayer window: the list of hands (loaded as it scrolls, filtered on demand) and the
    /// replay of the hand selected in it.
    /// </summary>
    public class ReplayerWindowViewModel : ObservableObject
    {
        public ReplayerHandsCollection Hands { get; }

        private ReplayerHandListItemViewModel selectedItem;
        public ReplayerHandListItemViewModel SelectedItem
        {
            get => selectedItem;
            set
            {
                selectedItem = value;
                // Setting the same item again still builds a new replay, and null clears it. The
                // replay is seen from the hand's own Heroname.
                Replayer = value == null ? null : ReplayerHandViewModelFactory.Create(value.Model.Hand, value.Model.Hand.Heroname);
                RaisePropertyChanged();
                // Replayer's setter raises nothing, so its change is announced here. Any other
                // place that sets it must do the same.
                RaisePropertyChanged(nameof(Replayer));
            }
        }

        public ReplayerHandViewModel Replayer { get; private set; }

        public bool OnlyHeroVpip { get; set; }
        public bool OnlyShowdown { get; set; }

        public ICommand ApplyFilterCommand => new RelayCommand(async () => await ApplyFilter());
        public ICommand ClearFilterCommand => new RelayCommand(async () => await Hands.ClearFilter());
        /// <summary>
        /// Enabled only while Hands reports more items to load.
        /// </summary>
        public ICommand LoadMoreCommand => new RelayCommand(async () => await Hands.LoadNextPortion(), () => Hands.HasMoreItems);

        public ReplayerWindowViewModel(IEnumerable<int> handIds)
        {
            IFocusedPlayerProvider hero = new HeroFocusedPlayerProvider();
            // Every id becomes view props up front, each focused on the hero. LoadFirstPortion and
            // LoadNextPortion then load hands from this list.
            Hands = new ReplayerHandsCollection
            {
                Source = handIds.Select(x => new HandIdViewPropsBuilder(x).Player(hero).Build()).ToList()
            };
        }

        public Task LoadAsync() => Hands.LoadFirstPortion();

        public Task ApplyFilter()
        {
            // An unchecked box gives null, not false, so it does not restrict; with both unchecked
            // no filter is passed at all. Only OnlyShowdown checked gives HeroDidVpip null and
            // HasShowdown true.
            return Hands.ApplyFilter(OnlyHeroVpip || OnlyShowdown
                ? new ReplayerHandListFilter { HeroDidVpip = OnlyHeroVpip ? true : (bool?)null, HasShowdown = OnlyShowdown ? true : (bool?)null }
                : null);
        }

        /// <summary>The ids of the newest stored hands, newest first.</summary>
        public static List<int> GetLastHandIds(int count)
        {
            var ids = new List<int>();
            // hh_id DESC orders hands with the same date_played, so the order is stable. A count
            // of 0 gives an empty list.
            using (var connection = ConnectionProvider.Open())
            using (var command = connection.Command("SELECT hh_id FROM handhistory ORDER BY date_played DESC, hh_id DESC LIMIT @p0", count))
            using (var reader = command.ExecuteReader())
                while (reader.Read())
                    ids.Add(reader.GetInt32(0));
            return ids;
        }
    }
}
