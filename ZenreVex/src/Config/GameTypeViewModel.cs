/*
 * Edits a GameType filter: SetModel copies its flags, wraps its four ranges in RangeViewModel and
 * its room in NullableItem, and GetModel writes them all back into the given model. The boolean
 * setters keep groups mutually exclusive (Hold'em against Omaha, cash against tourney, and no
 * limit, limit, pot limit and no-limit-or-pot-limit), where turning one on turns the others in its
 * group off. Turning a flag off never touches its partners, so every flag in a group can be off at
 * once.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;
using System.Collections.Generic;

namespace ZenreVex.Config
{
    public class GameTypeViewModel : ViewModelBase<GameType>
    {
		/// <summary>
		/// Neither SetModel nor GetModel touches this list; the caller supplies the room choices
		/// offered for Room.
		/// </summary>
		private List<NullableItem<Rooms?>> availableRooms;
		public List<NullableItem<Rooms?>> AvailableRooms
		{
			get { return availableRooms; }
			set { availableRooms = value; RaisePropertyChanged(nameof(AvailableRooms)); }
		}

		public override void SetModel(GameType model)
		{
			// Order matters when the model has conflicting flags, because a later setter given
			// true clears earlier ones: a model with IsNoLimit and IsLimit both true ends with
			// only IsLimit on, IsTourney wins over IsCash, and IsHoldem, set after IsOmaha, wins
			// over it.
			IsOmaha = model.IsOmaha;
			IsNoLimit = model.IsNoLimit;
			IsLimit = model.IsLimit;
			IsPotLimit = model.IsPotLimit;
			IsNoLimitOrPotLimit = model.IsNoLimitOrPotLimit;
			IsCash = model.IsCash;
			IsTourney = model.IsTourney;
			IsZoom = model.IsZoom;
			IsCap = model.IsCap;
			HasStraddle = model.HasStraddlePoster;

			// Only the players-in-hand and table-size ranges set IsRightInfinityPossible to false;
			// the big blind and ante ranges keep the RangeViewModel default.
			PlayersInHandRange = new RangeViewModel(model.PlayersInHandRange) { IsRightInfinityPossible = false };
			TableSizeRange = new RangeViewModel(model.TableSizeRange) { IsRightInfinityPossible = false };
			IsHoldem = model.IsHoldem;
			BBAmountRange = new RangeViewModel(model.BBAmountRange);
			Ante = new RangeViewModel(model.AnteRange);

			Room = new NullableItem<Rooms?>(model.Room);
		}

		/// <summary>
		/// Copies the state into the passed model in place and returns that same instance;
		/// AvailableRooms is not written back.
		/// </summary>
		public override GameType GetModel(GameType model)
		{
			model.IsNoLimit = IsNoLimit;
			model.IsLimit = IsLimit;
			model.IsPotLimit = IsPotLimit;
			model.IsCash = IsCash;
			model.IsTourney = IsTourney;
			model.IsZoom = IsZoom;
			model.IsCap = IsCap;

			model.PlayersInHandRange = PlayersInHandRange.GetModel();
			model.TableSizeRange = TableSizeRange.GetModel();

			model.BBAmountRange = BBAmountRange.GetModel();
			model.AnteRange = Ante.GetModel();
			model.IsNoLimitOrPotLimit = IsNoLimitOrPotLimit;
			model.HasStraddlePoster = HasStraddle;
			model.IsOmaha = IsOmaha;
			model.IsHoldem = IsHoldem;

			model.Room = Room.Value;

			return model;
		}


		private bool isHoldem;
		public bool IsHoldem
		{
			get { return isHoldem; }
			set 
			{
				// Omaha is cleared before this field is stored; the cascade stops there, because
				// IsOmaha receives false and so skips its own clearing branch.
				if (value)
				{
					IsOmaha = false;
				}

				isHoldem = value; 
				RaisePropertyChanged(nameof(IsHoldem)); 
			}
		}

		private bool isOmaha;
		public bool IsOmaha
		{
			get { return isOmaha; }
			set
			{
				if (value)
				{
					IsHoldem = false;
				}

				isOmaha = value;
				RaisePropertyChanged(nameof(IsOmaha));
			}
		}

		private bool isNoLimit;
		public bool IsNoLimit
		{
			get { return isNoLimit; }
			set 
			{
				isNoLimit = value;

				// The field is stored first, and each partner's setter receives false, so none of
				// them calls back into this one and the cascade ends after one level.
				if (value)
				{
					IsPotLimit = false;
					IsLimit = false;
					IsNoLimitOrPotLimit = false;
				}

				RaisePropertyChanged(nameof(IsNoLimit));
			}
		}

		private bool isLimit;
		public bool IsLimit
		{
			get { return isLimit; }
			set
			{
				isLimit = value;

				if (value)
				{
					IsPotLimit = false;
					IsNoLimit = false;
					IsNoLimitOrPotLimit = false;
				}

				RaisePropertyChanged(nameof(IsLimit));
			}
		}


		private bool isPotLimit;
		public bool IsPotLimit
		{
			get { return isPotLimit; }
			set
			{
				isPotLimit = value;

				if (value)
				{
					IsLimit = false;
					IsNoLimit = false;
					IsNoLimitOrPotLimit = false;
				}

				RaisePropertyChanged(nameof(IsPotLimit));
			}
		}

		private bool isCash;
		public bool IsCash
		{
			get { return isCash; }
			set 
			{
				isCash = value;

				// Setting either cash or tourney true sets the other false; setting one false
				// leaves the other as it is.
				if (value)
				{
					IsTourney = false;
				}

				RaisePropertyChanged(nameof(IsCash)); 
			}
		}

		private bool isTourney;
		public bool IsTourney
		{
			get { return isTourney; }
			set 
			{
				isTourney = value;

				if (value)
				{
					IsCash = false;
				}

				RaisePropertyChanged(nameof(IsTourney)); 
			}
		}

		private bool hasStraddle;
		public bool HasStraddle
		{
			get { return hasStraddle; }
			set { hasStraddle = value; RaisePropertyChanged(nameof(HasStraddle)); }
		}

		private bool isZoom;
		public bool IsZoom
		{
			get { return isZoom; }
			set { isZoom = value; RaisePropertyChanged(nameof(IsZoom)); }
		}

		private bool isCap;
		public bool IsCap
		{
			get { return isCap; }
			set { isCap = value; RaisePropertyChanged(nameof(IsCap)); }
		}

		private RangeViewModel playersInHandRange;
		public RangeViewModel PlayersInHandRange
		{
			get { return playersInHandRange; }
			set { playersInHandRange = value; RaisePropertyChanged(nameof(PlayersInHandRange)); }
		}

		private RangeViewModel tableSizeRange;
		public RangeViewModel TableSizeRange
		{
			get { return tableSizeRange; }
			set { tableSizeRange = value; RaisePropertyChanged(nameof(TableSizeRange)); }
		}

		private RangeViewModel bBAmountRange;
		public RangeViewModel BBAmountRange
		{
			get { return bBAmountRange; }
			set { bBAmountRange = value; RaisePropertyChanged(nameof(BBAmountRange)); }
		}

		private RangeViewModel ante;
		public RangeViewModel Ante
		{
			get { return ante; }
			set { ante = value; RaisePropertyChanged(nameof(Ante)); }
		}

		private bool isNoLimitOrPotLimit;
		public bool IsNoLimitOrPotLimit
		{
			get { return isNoLimitOrPotLimit; }
			set 
			{
				isNoLimitOrPotLimit = value;

				// Treated as a fourth betting structure: setting it true clears no limit, limit
				// and pot limit, and setting any of those true clears it.
				if (value)
				{
					IsPotLimit = false;
					IsLimit = false;
					IsNoLimit = false;
				}

				RaisePropertyChanged(nameof(IsNoLimitOrPotLimit));
			}
		}

		private NullableItem<Rooms?> room;
		public NullableItem<Rooms?> Room
		{
			get { return room; }
			set { room = value; RaisePropertyChanged(nameof(Room)); }
		}

	}
}
