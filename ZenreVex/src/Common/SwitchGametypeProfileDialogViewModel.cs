using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Hud;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// The HUD menu's choice of game type and profile (HUD or popup profile, T) for one table;
    /// each choice is passed to the observer (the table's HUD), which rebuilds the HUD with it.
    /// </summary>
    public class SwitchGametypeProfileDialogViewModel<T> : ObservableObject where T : MultiEntity
    {
        private readonly ISwitchProfileDialogObserver _observer;
        private GameTypeOption _selectedGameType;
        private T _selectedProfile;

        public SwitchGametypeProfileDialogViewModel(GameTypeOption gameType, int profileId, ISwitchProfileDialogObserver observer)
        {
            _observer = observer;
            _selectedGameType = gameType;
            _selectedProfile = profileId.GetEntity<T>();
        }

        /// <summary>The game types used in the HUD lately first, then the other configured ones.</summary>
        public List<GameTypeOption> GameTypes => ConfigGameTypes.I.PreviousGameTypesInHud
            .Concat(ConfigGameTypes.I.GameTypes.Where(x => !ConfigGameTypes.I.PreviousGameTypesInHud.Any(y => y.Id == x.Id)))
            .ToList();

        public List<T> Profiles => Workflow.Get<Repository<T>>()?.ListObjects ?? new List<T>();

        public GameTypeOption SelectedGameType
        {
            get => _selectedGameType;
            set
            {
                if (value == null || value == _selectedGameType)
                    return;
                _selectedGameType = value;
                // The new game type comes with its own profile.
                int profileId = Workflow.Get<IProfileForGametypeProvider>().GetProfileId<T>(value);
                _selectedProfile = profileId.GetEntity<T>();
                RaisePropertyChanged(nameof(SelectedGameType));
                RaisePropertyChanged(nameof(SelectedProfile));
                _observer?.OnGameTypeSwitched(value, profileId);
            }
        }

        public T SelectedProfile
        {
            get => _selectedProfile;
            set
            {
                if (value == null || value == _selectedProfile)
                    return;
                _selectedProfile = value;
                RaisePropertyChanged(nameof(SelectedProfile));
                _observer?.OnProfileSwitched(_selectedGameType, value.Id);
            }
        }
    }
}
