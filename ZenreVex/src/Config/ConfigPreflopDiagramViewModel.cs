/*
 * Holds the editable preflop diagram settings between a ConfigPreflopDiagram model and its views.
 * SetModel copies the model's flags and wraps its raise, call and action profit range lists in
 * list view models. GetModel writes the edited values back into a model the caller supplies. Every
 * property setter raises PropertyChanged, which the preview control listens to so it can redraw.
 */
namespace ZenreVex.Config
{
	using ZenreVex.Common;
	using ZenreVex.Common.UndoRedo.Zenmenia;
	using ZenreVex.Model;
	using ZenreVex.Poker;
	using ZenreVex.Helpers.Range;

	public class ConfigPreflopDiagramViewModel : ConfigViewModelBase<ConfigPreflopDiagram>
	{
		private bool displayAlternativeRangeInHUD;

		private bool displayAlternativeRangeInPopups;

		private bool displayAlternativeRangeInStatInfo;

		private bool separateAlternativeRangeInStatInfo;

		private ListViewModel<ColorRange, ColorRangeViewModel> raiseColorRanges;

		private ListViewModel<ColorRange, ColorRangeViewModel> callColorRanges;

		private bool isPreviewInDoubleMode;

		private PreflopRangeGroupsListViewModel actionProfitRanges;

		private bool excludeIfFacedRaiseOrBetInRangeResearch;

		private bool excludeIfFacedRaiseOrBetInHudPopups;

		/// <summary>
		/// Each value is assigned through its property setter, so SetModel raises one
		/// PropertyChanged for every property it sets.
		/// </summary>
		public override void SetModel(ConfigPreflopDiagram model)
		{
			DisplayAlternativeRangeInHUD = model.DisplayAlternativeRangeInHUD;

			DisplayAlternativeRangeInPopups = model.DisplayAlternativeRangeInPopups;

			DisplayAlternativeRangeInStatInfo = model.DisplayAlternativeRangeInStatInfo;

			SeparateAlternativeRangeInStatInfo = model.SeparateAlternativeRangeInStatInfo;

			// Each list gets its own new UndoRedoManager, so the raise and call lists keep
			// separate undo histories, and both histories start over on every SetModel call.
			RaiseColorRanges = new ListViewModel<ColorRange, ColorRangeViewModel>(model.RaiseColorRanges, new UndoRedoManager(), null);

			CallColorRanges = new ListViewModel<ColorRange, ColorRangeViewModel>(model.CallColorRanges, new UndoRedoManager(), null);

			ActionProfitRanges = new PreflopRangeGroupsListViewModel(model.ActionProfitRanges);

			ExcludeIfFacedRaiseOrBetInHudPopups = model.ExcludeIfFacedRaiseOrBetInHudPopups;

			ExcludeIfFacedRaiseOrBetInRangeResearch = model.ExcludeIfFacedRaiseOrBetInRangeResearch;
		}

		/// <summary>
		/// Writes into the caller's model and returns that same instance instead of creating a new
		/// one. Model properties this view model does not hold keep their current values.
		/// </summary>
		public override ConfigPreflopDiagram GetModel(ConfigPreflopDiagram model)
		{
			model.DisplayAlternativeRangeInHUD = DisplayAlternativeRangeInHUD;

			model.DisplayAlternativeRangeInPopups = DisplayAlternativeRangeInPopups;

			model.DisplayAlternativeRangeInStatInfo = DisplayAlternativeRangeInStatInfo;

			model.SeparateAlternativeRangeInStatInfo = SeparateAlternativeRangeInStatInfo;

			// The list properties are replaced with whatever each list view model's GetModel
			// returns.
			model.RaiseColorRanges = RaiseColorRanges.GetModel();

			model.CallColorRanges = CallColorRanges.GetModel();

			model.ActionProfitRanges = ActionProfitRanges.GetModel();

			model.ExcludeIfFacedRaiseOrBetInRangeResearch = ExcludeIfFacedRaiseOrBetInRangeResearch;

			model.ExcludeIfFacedRaiseOrBetInHudPopups = ExcludeIfFacedRaiseOrBetInHudPopups;

			return model;
		}

		public bool DisplayAlternativeRangeInHUD
		{
			get
			{
				return displayAlternativeRangeInHUD;
			}
			set
			{
				displayAlternativeRangeInHUD = value;
				// Raised even when the value is unchanged, so any assignment causes a listening
				// preview to redraw.
				RaisePropertyChanged("DisplayAlternativeRangeInHUD");
			}
		}

		public bool DisplayAlternativeRangeInPopups
		{
			get
			{
				return displayAlternativeRangeInPopups;
			}
			set
			{
				displayAlternativeRangeInPopups = value;
				RaisePropertyChanged("DisplayAlternativeRangeInPopups");
			}
		}

		public bool DisplayAlternativeRangeInStatInfo
		{
			get
			{
				return displayAlternativeRangeInStatInfo;
			}
			set
			{
				displayAlternativeRangeInStatInfo = value;
				RaisePropertyChanged("DisplayAlternativeRangeInStatInfo");
			}
		}

		public bool SeparateAlternativeRangeInStatInfo
		{
			get
			{
				return separateAlternativeRangeInStatInfo;
			}
			set
			{
				separateAlternativeRangeInStatInfo = value;
				RaisePropertyChanged("SeparateAlternativeRangeInStatInfo");
			}
		}

		public ListViewModel<ColorRange, ColorRangeViewModel> RaiseColorRanges
		{
			get
			{
				return raiseColorRanges;
			}
			set
			{
				raiseColorRanges = value;
				RaisePropertyChanged("RaiseColorRanges");
			}
		}

		public ListViewModel<ColorRange, ColorRangeViewModel> CallColorRanges
		{
			get
			{
				return callColorRanges;
			}
			set
			{
				callColorRanges = value;
				RaisePropertyChanged("CallColorRanges");
			}
		}

		/// <summary>
		/// Neither SetModel nor GetModel reads or writes this value, so it never reaches the model.
		/// </summary>
		public bool IsPreviewInDoubleMode
		{
			get
			{
				return isPreviewInDoubleMode;
			}
			set
			{
				isPreviewInDoubleMode = value;
				RaisePropertyChanged("IsPreviewInDoubleMode");
			}
		}

		public PreflopRangeGroupsListViewModel ActionProfitRanges
		{
			get
			{
				return actionProfitRanges;
			}
			set
			{
				actionProfitRanges = value;
				RaisePropertyChanged("ActionProfitRanges");
			}
		}

		public bool ExcludeIfFacedRaiseOrBetInRangeResearch
		{
			get
			{
				return excludeIfFacedRaiseOrBetInRangeResearch;
			}
			set
			{
				excludeIfFacedRaiseOrBetInRangeResearch = value;
				RaisePropertyChanged("ExcludeIfFacedRaiseOrBetInRangeResearch");
			}
		}

		public bool ExcludeIfFacedRaiseOrBetInHudPopups
		{
			get
			{
				return excludeIfFacedRaiseOrBetInHudPopups;
			}
			set
			{
				excludeIfFacedRaiseOrBetInHudPopups = value;
				RaisePropertyChanged("ExcludeIfFacedRaiseOrBetInHudPopups");
			}
		}
	}
}
