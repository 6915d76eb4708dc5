using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public interface IPlayerDialogObserver
    {
        /// <summary>
        /// Gets each selection, after SelectedPlayersProvider has already changed.
        /// </summary>
        void OnPlayerSelected(NicknameRoom player);

        void OnPlayerAliasSelected(PlayerAlias alias);
    }

    /// <summary>
    /// Chooses the player or alias that a window's data is built for: search by nickname among the
    /// players in the database and among the aliases; the choice goes to the observer.
    /// </summary>
    public class PlayerDialogViewModel : ObservableObject
    {
        /// <summary>
        /// The cap applies to each of the two lists separately.
        /// </summary>
        public const int MaxFoundCount = 50;

        private readonly IPlayerDialogObserver observer;
        private IPlayersProvider selectedPlayersProvider;
        private string searchText;
        private List<NicknameRoom> foundPlayers = new List<NicknameRoom>();
        private List<PlayerAlias> foundAliases = new List<PlayerAlias>();

        public PlayerDialogViewModel(IPlayerDialogObserver observer)
        {
            this.observer = observer;
            SelectPlayerCommand = new RelayCommand<NicknameRoom>(SelectPlayer);
            SelectAliasCommand = new RelayCommand<PlayerAlias>(SelectAlias);
        }

        public IPlayersProvider SelectedPlayersProvider
        {
            get => selectedPlayersProvider;
            private set
            {
                selectedPlayersProvider = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(SelectedTitle));
            }
        }

        /// <summary>
        /// An alias shows its Name; a player shows its ToString text.
        /// </summary>
        public string SelectedTitle => selectedPlayersProvider is PlayerAlias alias ? alias.Name : selectedPlayersProvider?.ToString();

        public string SearchText
        {
            get => searchText;
            set
            {
                searchText = value;
                RaisePropertyChanged();
                // Every change of the text runs a new search.
                Search(value);
            }
        }

        public List<NicknameRoom> FoundPlayers
        {
            get => foundPlayers;
            private set
            {
                foundPlayers = value;
                RaisePropertyChanged();
            }
        }

        public List<PlayerAlias> FoundAliases
        {
            get => foundAliases;
            private set
            {
                foundAliases = value;
                RaisePropertyChanged();
            }
        }

        public ICommand SelectPlayerCommand { get; }

        public ICommand SelectAliasCommand { get; }

        /// <summary>Players (most hands first) and aliases whose name contains the text, case aside.</summary>
        public void Search(string text)
        {
            // Null or blank text gives two empty lists.
            text = text?.Trim() ?? "";
            var players = Workflow.Get<PlayersRepository>()?.GetAllPlayers() ?? Enumerable.Empty<DataModel.PlayerHandsData>();
            // Players already in an alias are left out and found through the alias instead.
            // Sorting happens before the cap, so the 50 with the most hands are kept.
            FoundPlayers = text.Length == 0 ? new List<NicknameRoom>() : players
                .Where(x => x.AliasId == 0 && x.Player.Nickname != null && x.Player.Nickname.IndexOf(text, System.StringComparison.OrdinalIgnoreCase) >= 0)
                .OrderByDescending(x => x.HandsCount).Take(MaxFoundCount).Select(x => x.Player).ToList();
            var aliases = Workflow.Get<Repository<PlayerAlias>>()?.ListObjects ?? new List<PlayerAlias>();
            // Aliases keep repository order; none are sorted.
            FoundAliases = text.Length == 0 ? new List<PlayerAlias>() : aliases
                .Where(x => x.Name != null && x.Name.IndexOf(text, System.StringComparison.OrdinalIgnoreCase) >= 0).Take(MaxFoundCount).ToList();
        }

        public void SelectPlayer(NicknameRoom player)
        {
            SelectedPlayersProvider = player;
            observer.OnPlayerSelected(player);
        }

        public void SelectAlias(PlayerAlias alias)
        {
            SelectedPlayersProvider = alias;
            observer.OnPlayerAliasSelected(alias);
        }

        /// <summary>
        /// Selects the alias (by id, when it still exists) or else the player remembered by a window.
        /// </summary>
        public void SelectLast(NicknameRoom? player, int aliasId)
        {
            // An aliasId of 0 means no alias. An alias no longer in the repository falls back to
            // the player. With neither, nothing is selected and the observer is not called.
            var alias = aliasId == 0 ? null : Workflow.Get<Repository<PlayerAlias>>()?.ListObjects.FirstOrDefault(x => x.Id == aliasId);
            if (alias != null)
                SelectAlias(alias);
            else if (player != null)
                SelectPlayer(player.Value);
        }
    }
}
