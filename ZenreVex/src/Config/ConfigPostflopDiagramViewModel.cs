/*
 * Edits the post-flop diagram settings as a bindable copy of a ConfigPostflopDiagram. SetModel
 * copies the model's values into notifying properties, and it wraps each of the six stored group
 * lists in its own SelectedFilterGroupsViewModel. GetModel writes the edited values back into the
 * model it is given, turning each group list back into a list of ids. The three reset commands ask
 * for confirmation and then reload one slice of the state from a fresh model. GetModel needs
 * SetModel to have run first, because until then all six group view models are null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Sujan;
using ZenreVex.FilterEditor;
using ZenreVex.Model;
using ZenreVex.Properties;

namespace ZenreVex.Config
{
    /// <summary>
    /// Every notifying property below raises PropertyChanged on each assignment, even when the
    /// value has not changed, so bindings refresh whenever SetModel or a reset reassigns them.
    /// </summary>
    public class ConfigPostflopDiagramViewModel : ConfigViewModelBase<ConfigPostflopDiagram> {
	    bool isVertical;

	    bool showPercents;

	    bool showHandsCount;

	    bool showWeakHandsPercent;

	    bool indicatorsHasEqualSizes;

	    bool divideValuesByWtsd;

	    double handsCountFontSize;

	    double weakHandsPercentFontSize;

	    /// <summary>
	    /// MinHandsCountToGroup, MaxHandsCountToGroup and HandsPerGroup are never filled by
	    /// SetModel and are never written by GetModel, so here they only hold what the view sets.
	    /// </summary>
	    int minHandsCountToGroup;

	    int maxHandsCountToGroup;

	    int handsPerGroup;

	    AvailableFilterGroupsViewModel availableGroups;

	    /// <summary>
	    /// The six selected-group view models (flop, turn and river, each plain and Omaha) are
	    /// replaced as whole objects on load and on reset, not edited in place.
	    /// </summary>
	    SelectedFilterGroupsViewModel flopGroups;

	    SelectedFilterGroupsViewModel turnGroups;

	    SelectedFilterGroupsViewModel riverGroups;

	    SelectedFilterGroupsViewModel flopGroupsOmaha;

	    SelectedFilterGroupsViewModel turnGroupsOmaha;

	    SelectedFilterGroupsViewModel riverGroupsOmaha;

	    bool excludeIfFacedRaiseOrBetInRangeResearch;

	    bool excludeIfFacedRaiseOrBetInHudPopups;
	    /// <summary>
	    /// Option lists for the two minimum-cell-height pickers; nothing in this class fills them.
	    /// </summary>
	    List<int> availableMinHeightPerCellInHud;
	    List<int> availableMinHeightPerCellInPopup;

	    int minHeightPerCellInHud;
	    int minHeightPerCellInPopup;

	    /// <summary>
	    /// Loads in three independent slices, and the reset commands reuse the same slices, so a
	    /// reset can refresh one slice without touching the others.
	    /// </summary>
	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public override void SetModel(ConfigPostflopDiagram model)
	    {
		    SetGeneralOptions(model);
		    SetGroups(model);
		    SetGroupsOmaha(model);
	    }

	    /// <summary>
	    /// Copies only scalar options; group lists are left alone, which lets
	    /// ResetToDefaultGeneralOptions restore these values without clearing any group selections.
	    /// </summary>
	    [MethodImpl(MethodImplOptions.NoInlining)]
	    void SetGeneralOptions(ConfigPostflopDiagram a)
	    {
		    IsVertical = a.IsVertical;

		    ShowPercents = a.ShowPercents;

		    ShowHandsCount = a.ShowHandsCount;

		    ShowWeakHandsPercent = a.ShowWeakHandsPercent;

		    IndicatorsHasEqualSizes = a.IndicatorsHasEqualSizes;

		    DivideValuesByWtsd = a.DivideValuesByWtsd;

		    HandsCountFontSize = a.HandsCountFontSize;

		    WeakHandsPercentFontSize = a.WeakHandsPercentFontSize;

		    ExcludeIfFacedRaiseOrBetInHudPopups = a.ExcludeIfFacedRaiseOrBetInHudPopups;

		    ExcludeIfFacedRaiseOrBetInRangeResearch = a.ExcludeIfFacedRaiseOrBetInRangeResearch;
		    // Only the selected heights are copied here; the Available lists are not checked, so a
		    // stored height missing from them still goes into the property unchanged.
		    MinHeightPerCellInPopup = a.MinHeightPerCellInPopup;
		    MinHeightPerCellInHud = a.MinHeightPerCellInHud;
	    }

	    /// <summary>
	    /// Each list gets a new UndoRedoManager, so any undo history is per list and is dropped
	    /// whenever the list is rebuilt by SetModel or a reset.
	    /// </summary>
	    [MethodImpl(MethodImplOptions.NoInlining)]
	    void SetGroups(ConfigPostflopDiagram a)
	    {
		    // GetEntities<FilterGroup>() turns the model's stored group list into FilterGroup
		    // entities, and ToList copies them into a new list owned by the view model.
		    FlopGroups = new SelectedFilterGroupsViewModel(a.FlopGroups.GetEntities<FilterGroup>().ToList(), new UndoRedoManager());

		    TurnGroups = new SelectedFilterGroupsViewModel(a.TurnGroups.GetEntities<FilterGroup>().ToList(), new UndoRedoManager());

		    RiverGroups = new SelectedFilterGroupsViewModel(a.RiverGroups.GetEntities<FilterGroup>().ToList(), new UndoRedoManager());
	    }

	    /// <summary>
	    /// Mirrors SetGroups for the Omaha lists, so the two games keep separate selections and
	    /// separate undo histories.
	    /// </summary>
	    [MethodImpl(MethodImplOptions.NoInlining)]
	    void SetGroupsOmaha(ConfigPostflopDiagram a)
	    {
		    FlopGroupsOmaha = new SelectedFilterGroupsViewModel(a.FlopGroupsOmaha.GetEntities<FilterGroup>().ToList(), new UndoRedoManager());

		    TurnGroupsOmaha = new SelectedFilterGroupsViewModel(a.TurnGroupsOmaha.GetEntities<FilterGroup>().ToList(), new UndoRedoManager());

		    RiverGroupsOmaha = new SelectedFilterGroupsViewModel(a.RiverGroupsOmaha.GetEntities<FilterGroup>().ToList(), new UndoRedoManager());
	    }

	    /// <summary>
	    /// Writes into the instance passed in and returns that same instance, so the caller's model
	    /// changes in place. Any model property not assigned below keeps the value it already had.
	    /// </summary>
	    [MethodImpl(MethodImplOptions.NoInlining)]
	    public override ConfigPostflopDiagram GetModel(ConfigPostflopDiagram model)
	    {
		    model.IsVertical = IsVertical;
		    model.ShowPercents = ShowPercents;

		    model.ShowHandsCount = ShowHandsCount;

		    model.ShowWeakHandsPercent = ShowWeakHandsPercent;

		    model.IndicatorsHasEqualSizes = IndicatorsHasEqualSizes;

		    model.DivideValuesByWtsd = DivideValuesByWtsd;

		    model.HandsCountFontSize = HandsCountFontSize;

		    model.WeakHandsPercentFontSize = WeakHandsPercentFontSize;

		    // Group view models are flattened to ids. For example, if the flop list holds groups
		    // whose Id values are 3 and 7, FlopGroups becomes a list holding 3 and 7. The order is
		    // whatever GetModel of the group view model returns.
		    model.FlopGroups = FlopGroups.GetModel().Select(x => x.Id).ToList();

		    model.TurnGroups = TurnGroups.GetModel().Select(x => x.Id).ToList();

		    model.RiverGroups = RiverGroups.GetModel().Select(x => x.Id).ToList();

		    model.FlopGroupsOmaha = FlopGroupsOmaha.GetModel().Select(x => x.Id).ToList();

		    model.TurnGroupsOmaha = TurnGroupsOmaha.GetModel().Select(x => x.Id).ToList();

		    model.RiverGroupsOmaha = RiverGroupsOmaha.GetModel().Select(x => x.Id).ToList();
		    model.ExcludeIfFacedRaiseOrBetInRangeResearch = ExcludeIfFacedRaiseOrBetInRangeResearch;

		    model.ExcludeIfFacedRaiseOrBetInHudPopups = ExcludeIfFacedRaiseOrBetInHudPopups;

		    // The heights are written back without checking them against the Available lists.
		    model.MinHeightPerCellInHud = MinHeightPerCellInHud;
		    model.MinHeightPerCellInPopup = MinHeightPerCellInPopup;
		    return model;
	    }

	    public bool IsVertical {
			[MethodImpl(MethodImplOptions.NoInlining)]
		    get {return isVertical;}
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set
		    {
			    isVertical = value;
			    RaisePropertyChanged(nameof(IsVertical));
		    }
	    }

		public bool ShowPercents {
			[MethodImpl(MethodImplOptions.NoInlining)]
		    get {return showPercents;}
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set
		    {
			    showPercents = value;
			    RaisePropertyChanged(nameof(ShowPercents));
		    }
	    }

		public bool ShowHandsCount {
			[MethodImpl(MethodImplOptions.NoInlining)]
		    get {return showHandsCount;}
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set
		    {
			    showHandsCount = value;
			    RaisePropertyChanged(nameof(ShowHandsCount));
		    }
	    }

		public bool ShowWeakHandsPercent {
			[MethodImpl(MethodImplOptions.NoInlining)]
		    get {return showWeakHandsPercent;}
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set
		    {
			    showWeakHandsPercent = value;
			    RaisePropertyChanged(nameof(ShowWeakHandsPercent));
		    }
	    }

		public bool IndicatorsHasEqualSizes {
			[MethodImpl(MethodImplOptions.NoInlining)]
		    get {return indicatorsHasEqualSizes;}
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set
		    {
			    indicatorsHasEqualSizes = value;
			    RaisePropertyChanged(nameof(IndicatorsHasEqualSizes));
		    }
	    }

		public bool DivideValuesByWtsd {
			[MethodImpl(MethodImplOptions.NoInlining)]
		    get {return divideValuesByWtsd;}
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set
		    {
			    divideValuesByWtsd = value;
			    RaisePropertyChanged(nameof(DivideValuesByWtsd));
		    }
	    }

		public double HandsCountFontSize {
			[MethodImpl(MethodImplOptions.NoInlining)]
		    get {return handsCountFontSize;}
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set
		    {
			    handsCountFontSize = value;
			    RaisePropertyChanged(nameof(HandsCountFontSize));
		    }
	    }

		public double WeakHandsPercentFontSize {
			[MethodImpl(MethodImplOptions.NoInlining)]
		    get {return weakHandsPercentFontSize;}
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set
		    {
			    weakHandsPercentFontSize = value;
			    RaisePropertyChanged(nameof(WeakHandsPercentFontSize));
		    }
	    }

		public int MinHandsCountToGroup {
			[MethodImpl(MethodImplOptions.NoInlining)]
		    get {return minHandsCountToGroup;}
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set
		    {
			    minHandsCountToGroup = value;
			    RaisePropertyChanged(nameof(MinHandsCountToGroup));
		    }
	    }

		public int MaxHandsCountToGroup {
			[MethodImpl(MethodImplOptions.NoInlining)]
		    get {return maxHandsCountToGroup;}
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set
		    {
			    maxHandsCountToGroup = value;
			    RaisePropertyChanged(nameof(MaxHandsCountToGroup));
		    }
	    }

		public int HandsPerGroup {
			[MethodImpl(MethodImplOptions.NoInlining)]
		    get {return handsPerGroup;}
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set
		    {
			    handsPerGroup = value;
			    RaisePropertyChanged(nameof(HandsPerGroup));
		    }
	    }

	    /// <summary>
	    /// No method in this class assigns AvailableGroups; it is set from outside and raises
	    /// PropertyChanged when replaced.
	    /// </summary>
	    public AvailableFilterGroupsViewModel AvailableGroups {
			[MethodImpl(MethodImplOptions.NoInlining)]
		    get {return availableGroups;}
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set
		    {
			    availableGroups = value;
			    RaisePropertyChanged(nameof(AvailableGroups));
		    }
	    }

		public SelectedFilterGroupsViewModel FlopGroups {
			[MethodImpl(MethodImplOptions.NoInlining)]
		    get {return flopGroups;}
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set
		    {
			    flopGroups = value;
			    RaisePropertyChanged(nameof(FlopGroups));
		    }
	    }

		public SelectedFilterGroupsViewModel TurnGroups {
			[MethodImpl(MethodImplOptions.NoInlining)]
		    get {return turnGroups;}
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set
		    {
			    turnGroups = value;
			    RaisePropertyChanged(nameof(TurnGroups));
		    }
	    }

		public SelectedFilterGroupsViewModel RiverGroups {
			[MethodImpl(MethodImplOptions.NoInlining)]
		    get {return riverGroups;}
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set
		    {
			    riverGroups = value;
			    RaisePropertyChanged(nameof(RiverGroups));
		    }
	    }

	    public SelectedFilterGroupsViewModel FlopGroupsOmaha {
			[MethodImpl(MethodImplOptions.NoInlining)]
		    get {return flopGroupsOmaha;}
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set
		    {
			    flopGroupsOmaha = value;
			    RaisePropertyChanged(nameof(FlopGroupsOmaha));
		    }
	    }

		public SelectedFilterGroupsViewModel TurnGroupsOmaha {
			[MethodImpl(MethodImplOptions.NoInlining)]
		    get {return turnGroupsOmaha;}
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set
		    {
			    turnGroupsOmaha = value;
			    RaisePropertyChanged(nameof(TurnGroupsOmaha));
		    }
	    }

		public SelectedFilterGroupsViewModel RiverGroupsOmaha {
			[MethodImpl(MethodImplOptions.NoInlining)]
		    get {return riverGroupsOmaha;}
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set
		    {
			    riverGroupsOmaha = value;
			    RaisePropertyChanged(nameof(RiverGroupsOmaha));
		    }
	    }

		public bool ExcludeIfFacedRaiseOrBetInRangeResearch {
			[MethodImpl(MethodImplOptions.NoInlining)]
		    get {return excludeIfFacedRaiseOrBetInRangeResearch;}
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set
		    {
			    excludeIfFacedRaiseOrBetInRangeResearch = value;
			    RaisePropertyChanged(nameof(ExcludeIfFacedRaiseOrBetInRangeResearch));
		    }
	    }

		public bool ExcludeIfFacedRaiseOrBetInHudPopups {
			[MethodImpl(MethodImplOptions.NoInlining)]
		    get {return excludeIfFacedRaiseOrBetInHudPopups;}
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set
		    {
			    excludeIfFacedRaiseOrBetInHudPopups = value;
			    RaisePropertyChanged(nameof(ExcludeIfFacedRaiseOrBetInHudPopups));
		    }
	    }

	    /// <summary>
	    /// Unlike the other properties, these two setters raise no PropertyChanged, so a view bound
	    /// to the list is not told when the whole list is replaced.
	    /// </summary>
	    public List<int> AvailableMinHeightPerCellInHud
	    {
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get { return availableMinHeightPerCellInHud; }
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set { availableMinHeightPerCellInHud = value; }
	    }

	    public List<int> AvailableMinHeightPerCellInPopup
	    {
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get { return availableMinHeightPerCellInPopup; }
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set { availableMinHeightPerCellInPopup = value; }
	    }

		public int MinHeightPerCellInHud {
			[MethodImpl(MethodImplOptions.NoInlining)]
		    get {return minHeightPerCellInHud;}
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set
		    {
			    minHeightPerCellInHud = value;
			    RaisePropertyChanged(nameof(MinHeightPerCellInHud));
		    }
	    }

		public int MinHeightPerCellInPopup {
			[MethodImpl(MethodImplOptions.NoInlining)]
		    get {return minHeightPerCellInPopup;}
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    set
		    {
			    minHeightPerCellInPopup = value;
			    RaisePropertyChanged(nameof(MinHeightPerCellInPopup));
		    }
	    }

	    /// <summary>
	    /// The getter builds a new RelayCommand on every read, so each binding evaluation gets a
	    /// distinct command object that wraps the same method.
	    /// </summary>
	    public ICommand ResetToDefaultGeneralOptionsCommand
	    {
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get{return new RelayCommand(ResetToDefaultGeneralOptions);}
	    }

		public ICommand ResetToDefaultGroupsCommand
        {
	        [MethodImpl(MethodImplOptions.NoInlining)]
            get { return new RelayCommand(ResetToDefaultGroups); }
	    }

	    /// <summary>
	    /// Resets only the Omaha lists; ResetToDefaultGroupsCommand handles the plain lists
	    /// separately.
	    /// </summary>
	    public ICommand ResetToDefaultGroupsCommandOmaha {
			[MethodImpl(MethodImplOptions.NoInlining)]
		    get {return new RelayCommand(ResetToDefaultGroupsOmaha);}
	    }

	    /// <summary>
	    /// Reloads the scalar options from a freshly constructed model, so the defaults are
	    /// whatever the ConfigPostflopDiagram constructor sets, not its Default() result. Only the
	    /// view model changes; the stored config is updated only when GetModel is later called.
	    /// </summary>
	    [MethodImpl(MethodImplOptions.NoInlining)]
	    void ResetToDefaultGeneralOptions()
	    {
		    // The dialog offers Yes, No and Cancel. Only Yes goes ahead; No and Cancel both leave
		    // every value as it is.
		    var res = Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog(ZenreVex.Properties.Common.AreYouSure, false);
		    if (res == System.Windows.MessageBoxResult.Yes)
		    {
			    SetGeneralOptions(new ConfigPostflopDiagram());
		    }
	    }

	    /// <summary>
	    /// Unlike the general reset, the group defaults come from Default() on a fresh model, which
	    /// supplies the default group lists.
	    /// </summary>
	    [MethodImpl(MethodImplOptions.NoInlining)]
	    void ResetToDefaultGroups()
	    {
		    var res = Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog(ZenreVex.Properties.Common.AreYouSure, false);
		    if (res == System.Windows.MessageBoxResult.Yes)
		    {
			    // SetGroups replaces the three view models and their undo managers, so after a
			    // reset the earlier group edits cannot be undone.
			    SetGroups(new ConfigPostflopDiagram().Default());
		    }
	    }

	    /// <summary>
	    /// Same flow as ResetToDefaultGroups, but it rebuilds only the Omaha flop, turn and river
	    /// lists and leaves the plain lists untouched.
	    /// </summary>
	    [MethodImpl(MethodImplOptions.NoInlining)]
	    void ResetToDefaultGroupsOmaha()
	    {
		    var res = Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog(ZenreVex.Properties.Common.AreYouSure, false);
		    if (res == System.Windows.MessageBoxResult.Yes)
		    {
			    // A separate fresh model is built for this call, so this reset shares no instance
			    // with the other reset commands.
			    SetGroupsOmaha(new ConfigPostflopDiagram().Default());
		    }
	    }
    }
}
