/*
 * Backs the HUD menu for one table window. It holds two toggles written straight into the general
 * HUD config, a slot for a profile-switch dialog, and a command that opens a list of recent hands.
 * The command's CanExecute and Execute both ask the hands provider for this table's recent hands
 * by TableHwnd and apply the same IsHandWorthShowing filter. The menu item is therefore enabled
 * exactly when the window would list at least one hand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;

using ZenreVex.DataView;

using ZenreVex.Import;

using ZenreVex.ParseAndProcess;

using ZenreVex.Model;

namespace ZenreVex.Hud
{
	public partial class HudMenuViewModel : ObservableObject
	{
		private bool _isPopupsDisabled;

		private bool _isHudLocked;

		private SwitchGametypeProfileDialogViewModel<HudProfile> _switchDialog;

		public IntPtr TableHwnd 
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}

		public bool IsPopupsDisabled
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _isPopupsDisabled;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_isPopupsDisabled = value;
				// Config is saved only when the value actually changes, unlike IsHudLocked, which
				// saves on every set.
				if (ConfigHudGeneral.I.DisablePopups != value)
				{
					ConfigHudGeneral.I.DisablePopups = value;
					ConfigHudGeneral.I.Save();
				}
				RaisePropertyChanged("IsPopupsDisabled");
			}
		}

		public bool IsHudLocked
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _isHudLocked;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_isHudLocked = value;
				ConfigHudGeneral.I.IsHudLocked = value;
				ConfigHudGeneral.I.Save();
				RaisePropertyChanged("IsHudLocked");
			}
		}

		public SwitchGametypeProfileDialogViewModel<HudProfile> SwitchDialog
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _switchDialog;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_switchDialog = value;
				RaisePropertyChanged("SwitchDialog");
			}
		}

		public ICommand ShowLastHandsCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// A new RelayCommand is built on each get, and it reads TableHwnd at the time it
				// runs.
				return new RelayCommand(ShowLastHands, CanShowLastHands);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowLastHands()
		{
			// At most 50 qualifying hands are listed, and each row is built with that hand's hero
			// name as the player.
			List<HandViewProps> hands = Workflow.Get<IHandsOnTableProvider>().GetLastHandsOnTable(TableHwnd)
				.Where(IsHandWorthShowing)
				.Take(50)
				.Select((ParseAndProcess.Hand x) => HandViewProps.Create(x).Player(x.Heroname).Build())
				.ToList();
			HandListWindow window = new HandListWindow(hands)
			{
				MaxHeight = 500.0
			};
			((System.Windows.Window)WindowPositionHelper.SetOpenInCenterMouse<HandListWindow>(window)).Show();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool IsHandWorthShowing(ParseAndProcess.Hand hand)
		{
			// Tourney hands and hands with a showdown always qualify; for every other hand, its
			// actions decide.
			if (hand.IsTourney)
			{
				return true;
			}
			if (hand.HasShowDown)
			{
				return true;
			}
			bool nonFoldActionSeen = false;
			foreach (ActionInHand allAction in hand.GetAllActions())
			{
				// Any action larger than four times the straddle, or four times the big blind when
				// there is no straddle, qualifies. With a big blind of 2, a bet of 10 gives 5 > 4
				// and returns true.
				if ((hand.HasStraddle && allAction.Amount / hand.Straddle > 4.0) || (!hand.HasStraddle && allAction.Amount / hand.BBAmount > 4.0))
				{
					return true;
				}
				if (allAction.Type == Poker.ActionTypes.Fold)
				{
					continue;
				}
				// Folds are skipped, so a hand qualifies as soon as a second non-fold action
				// appears. A hand with at most one non-fold action and no large bet returns false.
				if (nonFoldActionSeen)
				{
					return true;
				}
				nonFoldActionSeen = true;
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool CanShowLastHands()
		{
			List<ParseAndProcess.Hand> lastHandsOnTable = Workflow.Get<IHandsOnTableProvider>().GetLastHandsOnTable(TableHwnd);
			// A null list from the provider disables the command instead of throwing on Any.
			if (lastHandsOnTable == null)
			{
				return false;
			}
			return lastHandsOnTable.Any(IsHandWorthShowing);
		}
	}
}
