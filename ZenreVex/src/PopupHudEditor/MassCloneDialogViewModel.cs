/*
 * Backs the dialog that gathers settings for cloning filters. It moves each MassCloneDialogResult
 * field into a bindable property and back again. SetModel loads the model into the properties, and
 * GetModel writes them back into the model it is given. Validation through IDataErrorInfo only
 * applies when CloneByCustomFilter is set: names need a prefix, a suffix, or both a substring and
 * its replacement, and a custom filter must be chosen. Two commands let the user build that filter
 * in an editor service obtained from Workflow, or clear it.
 */
using System.Collections.Generic;
using System.Windows.Input;

using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Sujan;
using ZenreVex.Model;
using ZenreVex.Properties;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Holds the dialog state and the list of filter ids passed in at construction. The paired
    /// flags and the nested position and range view models are built fresh each time SetModel runs.
    /// </summary>
    public class MassCloneDialogViewModel : ViewModelBase<MassCloneDialogResult>, System.ComponentModel.IDataErrorInfo
    {
        private bool _cloneByParameters;
        private PositionsDialogViewModel _playerPosition;
        private PositionsDialogViewModel _villainPosition;
        private RangeViewModel _effStackRange;
        private bool _isEffStacksizeInBB;
        private bool _isEffStacksizeInM;
        private bool _isEffStacksizeAmongVpiped;
        private RangeViewModel _initialStacksizeRange;
        private bool _isInitialStacksizeInBB;
        private bool _isInitialStacksizeInM;
        private bool _applyDisplayConditions;
        private bool _cloneByCustomFilter;
        private Filter _customFilter;
        private string _suffix;
        private string _prefix;
        private string _substringToReplace;
        private string _replaceStringValue;

        public MassCloneDialogViewModel(List<int> filtersToClone, MassCloneDialogResult initialDialogResult) : base(initialDialogResult, true, null)
        {
            // Starts in parameter-based cloning mode. A later SetModel call replaces this with the
            // model's own value.
            _cloneByParameters = true;

            FiltersToClone = filtersToClone;

            CreateCustomFilterCommand = new RelayCommand(CreateCustomFilter);
            // The remove command is passed a CanExecute predicate, so it is offered only while a
            // custom filter exists.
            RemoveCustomFilterCommand = new RelayCommand(RemoveCustomFilter, CheckIfRemoveCustomFilterIsAvailable);
        }

        /// <summary>
        /// Keeps the caller's list instance as given; this class never reads or changes it.
        /// </summary>
        public List<int> FiltersToClone { get; set; }

        /// <summary>
        /// Each call replaces the nested position and range view models with new wrappers around
        /// the model's values, so bindings pick them up through PropertyChanged rather than seeing
        /// edits to old instances.
        /// </summary>
        public override void SetModel(MassCloneDialogResult model)
        {
            Prefix = model.Prefix;
            SubstringToReplace = model.SubstringToReplace;
            ReplaceStringValue = model.ReplaceStringValue;

            CloneByParameters = model.CloneByParameters;
            PlayerPosition = new PositionsDialogViewModel(model.PlayerPosition);
            VillainPosition = new PositionsDialogViewModel(model.VillainPosition);
            EffStackRange = new RangeViewModel(model.EffStackOnFirstActionRange, null, null);
            IsEffStacksizeInBB = model.IsEffStacksizeInBB;
            // The model stores only the BB choice, so the M flag is derived as its negation. After
            // loading, exactly one of the pair is true.
            IsEffStacksizeInM = !model.IsEffStacksizeInBB;
            IsEffStacksizeAmongVpiped = model.IsEffStackAmongVpiped;
            InitialStacksizeRange = new RangeViewModel(model.InitialStacksizeRange, null, null);
            IsInitialStacksizeInBB = model.IsInitialStacksizeInBB;

            // Same derivation as for the effective stack: the M flag is always the opposite of the
            // model's BB flag.
            IsInitialStacksizeInM = !model.IsInitialStacksizeInBB;
            ApplyDisplayConditions = model.ApplyDisplayConditions;

            CloneByCustomFilter = model.CloneByCustomFilter;
            CustomFilter = model.CustomFilter;

            Suffix = model.Suffix;
        }

        /// <summary>
        /// Mutates and returns the instance passed in. The M flags are not written back because the
        /// BB flags alone carry the unit choice.
        /// </summary>
        public override MassCloneDialogResult GetModel(MassCloneDialogResult model)
        {
            model.CloneByParameters = CloneByParameters;
            // Calls GetModel on the nested view models, so SetModel must have run first; otherwise
            // these properties are null and this line throws.
            model.PlayerPosition = PlayerPosition.GetModel();
            model.VillainPosition = VillainPosition.GetModel();
            model.EffStackOnFirstActionRange = EffStackRange.GetModel();
            model.IsEffStacksizeInBB = IsEffStacksizeInBB;
            model.IsEffStackAmongVpiped = IsEffStacksizeAmongVpiped;
            model.InitialStacksizeRange = InitialStacksizeRange.GetModel();
            model.IsInitialStacksizeInBB = IsInitialStacksizeInBB;

            model.ApplyDisplayConditions = ApplyDisplayConditions;
            model.CloneByCustomFilter = CloneByCustomFilter;
            model.CustomFilter = CustomFilter;
            model.Prefix = Prefix;
            model.Suffix = Suffix;
            model.SubstringToReplace = SubstringToReplace;
            model.ReplaceStringValue = ReplaceStringValue;

            return model;
        }

        #region Properties

        /// <summary>
        /// Each setter stores the value and raises PropertyChanged with no equality check, so
        /// assigning the same value still notifies bindings.
        /// </summary>
        public bool CloneByParameters
        {
            get { return _cloneByParameters; }
            set
            {
                _cloneByParameters = value;
                RaisePropertyChanged("CloneByParameters");
            }
        }

        public PositionsDialogViewModel PlayerPosition
        {
            get { return _playerPosition; }
            set
            {
                _playerPosition = value;
                RaisePropertyChanged("PlayerPosition");
            }
        }

        public PositionsDialogViewModel VillainPosition
        {
            get { return _villainPosition; }
            set
            {
                _villainPosition = value;
                RaisePropertyChanged("VillainPosition");
            }
        }

        public RangeViewModel EffStackRange
        {
            get { return _effStackRange; }
            set
            {
                _effStackRange = value;
                RaisePropertyChanged("EffStackRange");
            }
        }

        public bool IsEffStacksizeInBB
        {
            get { return _isEffStacksizeInBB; }
            set
            {
                _isEffStacksizeInBB = value;
                RaisePropertyChanged("IsEffStacksizeInBB");
            }
        }

        public bool IsEffStacksizeInM
        {
            get { return _isEffStacksizeInM; }
            set
            {
                _isEffStacksizeInM = value;
                RaisePropertyChanged("IsEffStacksizeInM");
            }
        }

        public bool IsEffStacksizeAmongVpiped
        {
            get { return _isEffStacksizeAmongVpiped; }
            set
            {
                _isEffStacksizeAmongVpiped = value;
                RaisePropertyChanged("IsEffStacksizeAmongVpiped");
            }
        }

        public RangeViewModel InitialStacksizeRange
        {
            get { return _initialStacksizeRange; }
            set
            {
                _initialStacksizeRange = value;
                RaisePropertyChanged("InitialStacksizeRange");
            }
        }

        public bool IsInitialStacksizeInBB
        {
            get { return _isInitialStacksizeInBB; }
            set
            {
                _isInitialStacksizeInBB = value;
                RaisePropertyChanged("IsInitialStacksizeInBB");
            }
        }

        public bool IsInitialStacksizeInM
        {
            get { return _isInitialStacksizeInM; }
            set
            {
                _isInitialStacksizeInM = value;
                RaisePropertyChanged("IsInitialStacksizeInM");
            }
        }

        public bool ApplyDisplayConditions
        {
            get { return _applyDisplayConditions; }
            set
            {
                _applyDisplayConditions = value;
                RaisePropertyChanged("ApplyDisplayConditions");
            }
        }

        public bool CloneByCustomFilter
        {
            get { return _cloneByCustomFilter; }
            set
            {
                _cloneByCustomFilter = value;
                RaisePropertyChanged("CloneByCustomFilter");
            }
        }

        public Filter CustomFilter
        {
            get { return _customFilter; }
            set
            {
                _customFilter = value;
                RaisePropertyChanged("CustomFilter");
            }
        }

        public string Suffix
        {
            get { return _suffix; }
            set
            {
                _suffix = value;
                RaisePropertyChanged("Suffix");
            }
        }

        public string Prefix
        {
            get { return _prefix; }
            set
            {
                _prefix = value;
                RaisePropertyChanged("Prefix");
            }
        }

        public string SubstringToReplace
        {
            get { return _substringToReplace; }
            set
            {
                _substringToReplace = value;
                RaisePropertyChanged("SubstringToReplace");
            }
        }

        public string ReplaceStringValue
        {
            get { return _replaceStringValue; }
            set
            {
                _replaceStringValue = value;
                RaisePropertyChanged("ReplaceStringValue");
            }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Returns the same message whatever column is asked about, so every bound field shows the
        /// same error. When CloneByCustomFilter is false, every column is valid.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (CloneByCustomFilter)
                {
                    // The double negation means both Prefix and Suffix are blank. For example,
                    // Prefix "" and Suffix null with SubstringToReplace "x" and ReplaceStringValue
                    // "" yields WrongNamingRules.
                    if (!(!string.IsNullOrWhiteSpace(Prefix) || !string.IsNullOrWhiteSpace(Suffix)))
                    {
                        if (string.IsNullOrWhiteSpace(SubstringToReplace) || string.IsNullOrWhiteSpace(ReplaceStringValue))
                        {
                            return Properties.PopupHudEditor.WrongNamingRules;
                        }
                    }

                    // Reached only when the naming rules pass. With Prefix "A" and no
                    // CustomFilter, the result is SelectFilterTemplate, so the naming message
                    // always takes precedence over the filter message.
                    if (CustomFilter == null)
                    {
                        return Properties.PopupHudEditor.SelectFilterTemplate;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Runs the same checks as the indexer, written without the double negation, so both always
        /// report the same message for the same state.
        /// </summary>
        public string Error
        {
            get
            {
                if (CloneByCustomFilter)
                {
                    if (string.IsNullOrWhiteSpace(Prefix) && string.IsNullOrWhiteSpace(Suffix))
                    {
                        if (string.IsNullOrWhiteSpace(SubstringToReplace) || string.IsNullOrWhiteSpace(ReplaceStringValue))
                        {
                            return Properties.PopupHudEditor.WrongNamingRules;
                        }
                    }

                    if (CustomFilter == null)
                    {
                        return Properties.PopupHudEditor.SelectFilterTemplate;
                    }
                }

                return null;
            }
        }
        #endregion

        #region Commands
        public ICommand CreateCustomFilterCommand { get; set; }
        public ICommand RemoveCustomFilterCommand { get; set; }
        #endregion Commands

        #region Handlers
        /// <summary>
        /// Opens the multi-entity editor on a fresh, empty Filter. A null result leaves any
        /// existing CustomFilter in place, so backing out of the editor never clears a chosen
        /// filter.
        /// </summary>
        private void CreateCustomFilter()
        {
            Filter newFilter = new Filter();
            // The editor service is resolved through Workflow on every call rather than held in a
            // field.
            var service = Workflow.Get<IMultiEntityEditorService<Filter>>();
            newFilter = service.ShowEditorDialog(newFilter);

            if (newFilter != null)
            {
                CustomFilter = newFilter;
            }
        }

        /// <summary>
        /// Clearing the filter raises CustomFilter change notification. While CloneByCustomFilter
        /// is on, validation then reports SelectFilterTemplate until a new filter is created.
        /// </summary>
        private void RemoveCustomFilter()
        {
            CustomFilter = null;
        }

        /// <summary>
        /// Serves as the remove command's CanExecute, and it tracks CustomFilter directly. After
        /// CreateCustomFilter sets a filter, it returns true; after RemoveCustomFilter, it returns
        /// false.
        /// </summary>
        private bool CheckIfRemoveCustomFilterIsAvailable()
        {
            return CustomFilter != null;
        }
        #endregion
    }
}
