/*
 * Maps a Positions flags value to eleven checkbox properties and back, for a dialog that picks
 * table positions. SetModel splits the flags into the booleans, and GetModel rebuilds the flags
 * from them. Every boolean setter raises PropertyChanged, and the view model listens to its own
 * event, so each change reruns ModelChanged. ModelChanged keeps IsAllPositionsSelected true
 * exactly when all eleven flags are set. The check-all and uncheck-all commands flip every flag at
 * once through the same setters.
 */
using ZenreVex;
using ZenreVex.Poker;
using Common;
using System.Windows.Input;
using System.ComponentModel;

namespace ZenreVex.PopupHudEditor
{
	public class PositionsDialogViewModel : ViewModelBase<Positions>
	{
		public PositionsDialogViewModel(Positions model) : base(model)
		{
			// The commands are created before the self-subscription, so both exist before any
			// notification fires.
			CheckAllCommand = new RelayCommand(DoCheckAll);
			UncheckAllCommand = new RelayCommand(DoUncheckAll);
			PropertyChanged += ModelChanged;
			// Runs the check once by hand, because setting the fields from the model happens
			// before this handler is attached; the null property name passes the filter in
			// ModelChanged.
			ModelChanged(this, new PropertyChangedEventArgs(null));
		}

		public override void SetModel(Positions model)
		{
			// Each flag is tested on its own, so a model with only SB and BTN set turns on IsSB
			// and IsBTN and turns off the other nine.
			IsBB = (model & Positions.BB) > 0;
			IsSB = (model & Positions.SB) > 0;
			IsBTN = (model & Positions.BTN) > 0;
			IsCO = (model & Positions.CO) > 0;
			IsMP2 = (model & Positions.MP2) > 0;
			IsMP1 = (model & Positions.MP1) > 0;
			IsMP = (model & Positions.MP) > 0;
			IsStraddle = (model & Positions.Straddle) > 0;
			IsUTG2 = (model & Positions.UTG2) > 0;
			IsUTG1 = (model & Positions.UTG1) > 0;
			IsUTG = (model & Positions.UTG) > 0;
		}

		public override Positions GetModel(Positions model)
		{
			// The incoming value is discarded, so the result depends only on the current checkbox
			// state; with every box cleared it is 0.
			model = 0;

			if (IsBB)
				model |= Positions.BB;
			if (IsSB)
				model |= Positions.SB;
			if (IsBTN)
				model |= Positions.BTN;
			if (IsCO)
				model |= Positions.CO;

			if (IsMP)
				model |= Positions.MP;
			if (IsMP1)
				model |= Positions.MP1;
			if (IsMP2)
				model |= Positions.MP2;

			if (IsUTG)
				model |= Positions.UTG;
			if (IsUTG1)
				model |= Positions.UTG1;
			if (IsUTG2)
				model |= Positions.UTG2;

			if (IsStraddle)
				model |= Positions.Straddle;

			return model;
		}

		#region Base

		private bool isBB;
		public bool IsBB
		{
			get
			{
				return isBB;
			}
			set
			{
				isBB = value;

				RaisePropertyChanged("IsBB");
			}
		}

		private bool isSB;
		public bool IsSB
		{
			get
			{
				return isSB;
			}
			set
			{
				isSB = value;

				RaisePropertyChanged("IsSB");
			}
		}

		private bool isBTN;
		public bool IsBTN
		{
			get
			{
				return isBTN;
			}
			set
			{
				isBTN = value;

				RaisePropertyChanged("IsBTN");
			}
		}

		private bool isCO;
		public bool IsCO
		{
			get
			{
				return isCO;
			}
			set
			{
				isCO = value;

				RaisePropertyChanged("IsCO");
			}
		}

		private bool isMP2;
		public bool IsMP2
		{
			get
			{
				return isMP2;
			}
			set
			{
				isMP2 = value;

				RaisePropertyChanged("IsMP2");
			}
		}

		private bool isMP1;
		public bool IsMP1
		{
			get
			{
				return isMP1;
			}
			set
			{
				isMP1 = value;

				RaisePropertyChanged("IsMP1");
			}
		}

		private bool isMP;
		public bool IsMP
		{
			get
			{
				return isMP;
			}
			set
			{
				isMP = value;

				RaisePropertyChanged("IsMP");
			}
		}

		private bool isStraddle;
		public bool IsStraddle
		{
			get
			{
				return isStraddle;
			}
			set
			{
				isStraddle = value;

				RaisePropertyChanged("IsStraddle");
			}
		}

		private bool isUTG2;
		public bool IsUTG2
		{
			get
			{
				return isUTG2;
			}
			set
			{
				isUTG2 = value;

				RaisePropertyChanged("IsUTG2");
			}
		}

		private bool isUTG1;
		public bool IsUTG1
		{
			get
			{
				return isUTG1;
			}
			set
			{
				isUTG1 = value;

				RaisePropertyChanged("IsUTG1");
			}
		}

		private bool isUTG;
		public bool IsUTG
		{
			get
			{
				return isUTG;
			}
			set
			{
				isUTG = value;

				RaisePropertyChanged("IsUTG");
			}
		}

		/// <summary>
		/// Derived state kept in step by ModelChanged; setting it directly raises a change that
		/// ModelChanged ignores and leaves the eleven flags alone.
		/// </summary>
		private bool isAllPositionsSelected;
		public bool IsAllPositionsSelected
		{
			get
			{
				return isAllPositionsSelected;
			}
			set
			{
				isAllPositionsSelected = value;

				RaisePropertyChanged("IsAllPositionsSelected");
			}
		}


		private ICommand checkAllCommand;
		public ICommand CheckAllCommand
		{
			get { return checkAllCommand; }
			set { checkAllCommand = value; }
		}

		private ICommand uncheckAllCommand;
		public ICommand UncheckAllCommand
		{
			get { return uncheckAllCommand; }
			set { uncheckAllCommand = value; }
		}

		private void DoCheckAll()
		{
			// The assignments run right to left, so IsStraddle is set first and IsBB last, and
			// ModelChanged runs after each one; IsAllPositionsSelected becomes true only after the
			// final IsBB assignment.
			IsBB = IsSB = IsBTN = IsCO = IsMP = IsMP1 = IsMP2 = IsUTG = IsUTG1 = IsUTG2 = IsStraddle = true;
		}

		private void DoUncheckAll()
		{
			IsBB = IsSB = IsBTN = IsCO = IsMP = IsMP1 = IsMP2 = IsUTG = IsUTG1 = IsUTG2 = IsStraddle = false;
		}

		private void ModelChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName != "IsAllPositionsSelected")
			{
				// Compares against the union of all eleven flags, so any single cleared flag, for
				// example Straddle, makes this false.
				var isAllPositionsSelected = GetModel() == (Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB);

				// Assigns only on a real change, which avoids an extra notification on most flag
				// toggles.
				if (isAllPositionsSelected != IsAllPositionsSelected)
					IsAllPositionsSelected = isAllPositionsSelected;
			}
		}

		#endregion
	}
}
