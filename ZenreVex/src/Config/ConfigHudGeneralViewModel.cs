using ZenreVex.Common;

namespace ZenreVex.Config
{
    /// <summary>
    /// Bindable editor for ConfigHudGeneral, copied in by SetModel and written back by GetModel.
    /// </summary>
    public class ConfigHudGeneralViewModel : ConfigViewModelBase<ConfigHudGeneral>
    {
        /// <summary>
        /// One field per ConfigHudGeneral flag. A flag added to the model needs a field, a property
        /// and a line in both SetModel and GetModel.
        /// </summary>
        private bool isHudLocked;
        private bool disablePopups;
        private bool hideHudIfFolded;
        private bool hideHudIfHeroFolded;
        private bool showLastShowdown;
        private bool updateHudOnlyOnHerosAction;
        private bool enableHudBasedOnConvertedHh;

        public ConfigHudGeneralViewModel(ConfigHudGeneral model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
        }

        /// <summary>
        /// The setters raise PropertyChanged even when the value does not change.
        /// </summary>
        public bool IsHudLocked
        {
            get { return isHudLocked; }
            set { isHudLocked = value; RaisePropertyChanged(nameof(IsHudLocked)); }
        }

        public bool DisablePopups
        {
            get { return disablePopups; }
            set { disablePopups = value; RaisePropertyChanged(nameof(DisablePopups)); }
        }

        public bool HideHudIfFolded
        {
            get { return hideHudIfFolded; }
            set { hideHudIfFolded = value; RaisePropertyChanged(nameof(HideHudIfFolded)); }
        }

        public bool HideHudIfHeroFolded
        {
            get { return hideHudIfHeroFolded; }
            set { hideHudIfHeroFolded = value; RaisePropertyChanged(nameof(HideHudIfHeroFolded)); }
        }

        public bool ShowLastShowdown
        {
            get { return showLastShowdown; }
            set { showLastShowdown = value; RaisePropertyChanged(nameof(ShowLastShowdown)); }
        }

        public bool UpdateHudOnlyOnHerosAction
        {
            get { return updateHudOnlyOnHerosAction; }
            set { updateHudOnlyOnHerosAction = value; RaisePropertyChanged(nameof(UpdateHudOnlyOnHerosAction)); }
        }

        public bool EnableHudBasedOnConvertedHh
        {
            get { return enableHudBasedOnConvertedHh; }
            set { enableHudBasedOnConvertedHh = value; RaisePropertyChanged(nameof(EnableHudBasedOnConvertedHh)); }
        }

        public override void SetModel(ConfigHudGeneral model)
        {
            // Each assignment goes through a property setter and raises PropertyChanged, so bound
            // controls show the model's values.
            base.SetModel(model);
            IsHudLocked = model.IsHudLocked;
            DisablePopups = model.DisablePopups;
            HideHudIfFolded = model.HideHudIfFolded;
            HideHudIfHeroFolded = model.HideHudIfHeroFolded;
            ShowLastShowdown = model.ShowLastShowdown;
            UpdateHudOnlyOnHerosAction = model.UpdateHudOnlyOnHerosAction;
            EnableHudBasedOnConvertedHh = model.EnableHudBasedOnConvertedHh;
        }

        /// <summary>
        /// Writes into the passed model and returns that same object. This method does not save it.
        /// </summary>
        public override ConfigHudGeneral GetModel(ConfigHudGeneral model)
        {
            model.IsHudLocked = IsHudLocked;
            model.DisablePopups = DisablePopups;
            model.HideHudIfFolded = HideHudIfFolded;
            model.HideHudIfHeroFolded = HideHudIfHeroFolded;
            model.ShowLastShowdown = ShowLastShowdown;
            model.UpdateHudOnlyOnHerosAction = UpdateHudOnlyOnHerosAction;
            model.EnableHudBasedOnConvertedHh = EnableHudBasedOnConvertedHh;
            return model;
        }
    }
}
