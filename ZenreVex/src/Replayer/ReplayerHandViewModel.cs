/*
 * Drives a poker hand replayer view. It holds a list of prepared hand states and an index into
 * that list, and it copies the selected state onto bindable pot, board, pot-odds and seat
 * properties that raise change notifications. The navigation methods pick a target state, call
 * SetHandState, add street-change animations, and only then move CurrentHandStateIndex. This order
 * matters because SetHandState and the animation helpers read that index as the state being left.
 * Setting ReplayerSize lays out the seats, board and pot again by scaling the profile's relative
 * coordinates to pixels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Poker;
using ZenreVex.Replayer.Chips;
using System.Windows.Media.Imaging;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Replayer
{
    public class ReplayerHandViewModel : ObservableObject, IReplayerHandNavigationStateProvider, IReplayerHandNavigationObserver
    {
        /// <summary>
        /// Seat count of the table, passed to every seat view model when it is created and on each
        /// re-layout.
        /// </summary>
        public int TableSize;

        /// <summary>
        /// Must be set before ReplayerSize changes while seats exist, because layout reads IsOmaha
        /// from it, and before LastStreet is read.
        /// </summary>
        public ZenreVex.ParseAndProcess.Hand Hand { get; set; }
        public string NicknameOnPrefferedSeat { get; set; }

        public bool IsMini { get; }

        public ReplayerHandViewModel()
        {
            // Default constructor
        }

        public event Action<Streets> StreetCardsAnimated;

        public event Action<Streets> StreetCardsBackAnimated;

        public event Action<ReplayerHandViewModel, ReplayerHandStateChangedEventArgs> HandStateChanged;

        /// <summary>
        /// Throws if CurrentHandStateIndex is outside HandStates, so it is valid only once the list
        /// is filled and the index points into it.
        /// </summary>
        public ReplayerHandState CurrentHandState => this.HandStates[this.CurrentHandStateIndex];

        #region Responsibilities

        public List<ReplayerHandState> HandStates { get; set; }

        public ReplayerProfile ReplayerProfile { get; set; }

        public BitmapImage TableImage { get; set; }

        #endregion

        #region Visuals

        public List<ReplayerSeatViewModel> Seats { get; set; }

        private Size replayerSize;

        public Size ReplayerSize
        {
            get => this.replayerSize;
            // Layout is recomputed before the change notification, so bound views see the updated
            // card, pot and chip coordinates together with the new size.
            set
            {
                this.replayerSize = value;
                this.OnReplayerSizeChanged();
                this.RaisePropertyChanged("ReplayerSize");
            }
        }

        private Point playingAreaVerticalOffset;

        public Point PlayingAreaVerticalOffset
        {
            get => this.playingAreaVerticalOffset;
            set
            {
                this.playingAreaVerticalOffset = value;
                this.RaisePropertyChanged("PlayingAreaVerticalOffset");
            }
        }

        private Point boardCardsStartPoint;

        public Point BoardCardsStartPoint
        {
            get => this.boardCardsStartPoint;
            set
            {
                this.boardCardsStartPoint = value;
                this.RaisePropertyChanged("BoardCardsStartPoint");
            }
        }

        private Point potStartPoint;

        public Point PotStartPoint
        {
            get => this.potStartPoint;
            set
            {
                this.potStartPoint = value;
                this.RaisePropertyChanged("PotStartPoint");
            }
        }

        private Point potChipsStartPoint;

        public Point PotChipsStartPoint
        {
            get => this.potChipsStartPoint;
            set
            {
                this.potChipsStartPoint = value;
                this.RaisePropertyChanged("PotChipsStartPoint");
            }
        }

        private double potFontSize;

        public double PotFontSize
        {
            get => this.potFontSize;
            set
            {
                this.potFontSize = value;
                this.RaisePropertyChanged("PotFontSize");
            }
        }

        private double boardCardWidth;

        public double BoardCardWidth
        {
            get => this.boardCardWidth;
            set
            {
                this.boardCardWidth = value;
                this.RaisePropertyChanged("BoardCardWidth");
            }
        }

        private double boardCardHeight;

        public double BoardCardHeight
        {
            get => this.boardCardHeight;
            set
            {
                this.boardCardHeight = value;
                this.RaisePropertyChanged("BoardCardHeight");
            }
        }

        private List<Card> boardCards;

        /// <summary>
        /// Board cards that are currently shown on a replayer
        /// </summary>
        public List<Card> BoardCards
        {
            get => this.boardCards;
            set
            {
                this.boardCards = value;
                this.RaisePropertyChanged("BoardCards");
            }
        }

        private double pot;

        /// <summary>
        /// Pot that is currently shown on a replayer
        /// </summary>
        public double Pot
        {
            get => this.pot;
            set
            {
               this.pot = value;
               this.RaisePropertyChanged("Pot");
            }
        }

        private List<List<ReplayerChip>> potChipHeaps;

        /// <summary>
        /// Chips that are currently shown in pot on a replayer
        /// </summary>
        public List<List<ReplayerChip>> PotChipHeaps
        {
            get => this.potChipHeaps;
            set
            {
                this.potChipHeaps = value;
                this.RaisePropertyChanged("PotChipHeaps");
            }
        }

        private double initialPot;

        /// <summary>
        /// Pot at the beggining of each round
        /// </summary>
        public double InitialPot
        {
            get => this.initialPot;
            set
            {
                this.initialPot = value;
                this.RaisePropertyChanged("InitialPot");
            }
        }

        #endregion

        #region States

        /// <summary>
        /// Points at the state currently displayed; the navigation methods update it after applying
        /// the new state, never before.
        /// </summary>
        public int CurrentHandStateIndex { get; set; }

        private double chipWidth;

        public double ChipWidth
        {
            get => this.chipWidth;
            set
            {
                this.chipWidth = value;
                this.RaisePropertyChanged("ChipWidth");
            }
        }

        private double colorMarkerWidth;

        public double ColorMarkerWidth
        {
            get => this.colorMarkerWidth;
            set
            {
                this.colorMarkerWidth = value;
                this.RaisePropertyChanged("ColorMarkerWidth");
            }
        }

        private PotOdds potOdds;

        public PotOdds PotOdds
        {
            get => this.potOdds;
            set
            {
                this.potOdds = value;
                this.RaisePropertyChanged("PotOdds");
            }
        }

        private bool isRunningTwice;

        public bool IsRunningTwice
        {
            get => this.isRunningTwice;
            set
            {
                this.isRunningTwice = value;
                this.RaisePropertyChanged("IsRunningTwice");
            }
        }

        private ReplayerRunItTwiceBoardViewModel runItTwiceBoard;

        public ReplayerRunItTwiceBoardViewModel RunItTwiceBoard
        {
            get => this.runItTwiceBoard;
            set
            {
                this.runItTwiceBoard = value;
                this.RaisePropertyChanged("RunItTwiceBoard");
            }
        }

        #endregion

        /// <summary>
        /// Applies one state to all bound properties. When animated, each seat's animation
        /// direction comes from comparing the StateIndex of the state at CurrentHandStateIndex,
        /// which callers have not yet moved, with that of the target state.
        /// </summary>
        public void SetHandState(ReplayerHandState handState, bool animated)
        {
            try
            {
                // The pot is shown in big blinds or in amounts, depending on the replayer config;
                // for example, a value of 12.3456 is displayed as 12.35.
                this.Pot = (ConfigReplayer.I.ShowBbsInsteadOfAmounts
                    ? Math.Round(handState.PotInBB, 2)
                    : Math.Round(handState.Pot, 2)).Rounded(2);

                // Pot chips are built from the pot at the start of the round in real amounts,
                // never BB, split into the profile's chip denominations and capped by its heap and
                // per-heap limits. The current round's bets join the pot only when the street
                // advances.
                this.PotChipHeaps = ChipHelper.GetChipHeaps(ChipHelper.GetChips(handState.InitialPot.Rounded(2), this.ReplayerProfile.Chips), this.ReplayerProfile.MaxChipHeapsInPot, this.ReplayerProfile.MaxChipsInHeap);
                this.InitialPot = (ConfigReplayer.I.ShowBbsInsteadOfAmounts
                    ? Math.Round(handState.InitialPotInBB, 2)
                    : Math.Round(handState.InitialPot, 2)).Rounded(2);
                // A new list is taken, so later changes to the displayed board leave the stored
                // state's list untouched; a null board stays null.
                this.BoardCards = handState.BoardCards != null ? handState.BoardCards.ToList() : null; //board cards
                this.PotOdds = handState.PotOdds;

                // Seat view models are created once from the first applied state and then reused
                // and updated by position. This assumes every state lists its seats in the same
                // order and count.
                if (this.Seats == null)
                {
                    this.Seats = handState.Seats.Select(this.ReplayerSeatState).ToList();
                }
                else
                {
                    for (int i = 0; i < handState.Seats.Count; i++)
                    {
                        this.Seats[i].SetState(handState.Seats[i]);

                        if (animated)
                        {
                            // A higher target StateIndex plays the forward animation from the old
                            // seat state to the new one; an equal or lower index plays the
                            // reverse.
                            if (this.HandStates[this.CurrentHandStateIndex].StateIndex < handState.StateIndex)
                                this.Seats[i].AnimateStateSwitchToNext(this.HandStates[this.CurrentHandStateIndex].Seats[i], handState.Seats[i]);
                            else
                                this.Seats[i].AnimateStateSwitchToPrevious(this.HandStates[this.CurrentHandStateIndex].Seats[i], handState.Seats[i]);
                        }
                    }
                }

                this.IsRunningTwice = handState.IsRunningTwice;
                if (this.IsRunningTwice)
                {
                    // A new board is built for each run-it-twice state and sized at once, since a
                    // later OnReplayerSizeChanged only resizes the board that already exists.
                    this.RunItTwiceBoard = new ReplayerRunItTwiceBoardViewModel(handState.RunItTwiceBoardState);
                    this.RunItTwiceBoard?.OnReplayerSizeChanged(this.ReplayerSize, this.ReplayerProfile);
                }

                // Listeners receive the state being left (null if the index is out of range), the
                // new state, and whether the move goes forward by StateIndex.
                this.HandStateChanged?.Invoke(this, new ReplayerHandStateChangedEventArgs(this.CurrentHandStateIndex >= 0 && this.CurrentHandStateIndex < this.HandStates.Count ? this.HandStates[this.CurrentHandStateIndex] : null, handState, this.HandStates[this.CurrentHandStateIndex].StateIndex < handState.StateIndex));
            }
            catch (Exception ex)
            {
                // Exceptions are only logged, so properties set before the failure keep their new
                // values.
                LogSessions.Main.LogException("in ReplayerHandViewModel.SetHandState", ex);
            }
        }

        /// <summary>
        /// Called after SetHandState with the state being left and the new state.
        /// </summary>
        public void AddAnimationsToNextState(ReplayerHandState prevHandState, ReplayerHandState newHandState)
        {
            try
            {
                // Only a move to a later street collects bets. Each seat shows the bet it had in
                // the state being left and animates those chips into the pot, and then the new
                // street is announced for card animation.
                if (newHandState != null && prevHandState != null && newHandState.Street > prevHandState.Street)
                {
                    this.Seats?.NotNull().ForEach((x) =>
                    {
                        var seatState = prevHandState.GetSeatState(x.Nickname);
                        x.BetAmount = (ConfigReplayer.I.ShowBbsInsteadOfAmounts
                            ? seatState.BetAmountInBB
                            : seatState.BetAmount).Rounded(2);
                        // The label may use BetAmountInBB, but the chips always come from
                        // BetAmount, so the stacks match the profile's chip denominations in
                        // either display mode.
                        x.ChipsAmount = seatState.BetAmount.Rounded(2);
                        x.RaiseChipsToPotAnimated(this.PotChipsStartPoint);
                    });

                    this.StreetCardsAnimated?.Invoke(newHandState.Street);
                }

                // The final state clears the pot amount and chip heaps, even though SetHandState
                // has just set them.
                if (newHandState != null && newHandState.IsFinalState)
                {
                    this.Pot = 0;
                    this.InitialPot = 0;
                    this.PotChipHeaps = null;
                }
            }
            catch (Exception ex)
            {
                LogSessions.Replayer.LogException("in Replayer.AddAnimationsToNextState", ex);
            }
        }

        /// <summary>
        /// Steps back across a street: prevHandState is the later state being left and newHandState
        /// the earlier one.
        /// </summary>
        public void AddAnimationsToPreviosState(ReplayerHandState prevHandState, ReplayerHandState newHandState)
        {
            try
            {
                // SetHandState has already shown the earlier board; the later board is restored
                // here and the street being left is passed to StreetCardsBackAnimated.
                if (prevHandState != null && newHandState.Street < prevHandState.Street)
                {
                    this.BoardCards = prevHandState.BoardCards.ToList();
                    this.StreetCardsBackAnimated?.Invoke(prevHandState.Street);
                }
            }
            catch (Exception ex)
            {
                LogSessions.Replayer.LogException("in Replayer.AddAnimationsToPreviosState", ex);
            }
        }

        /// <summary>
        /// Profile sizes and positions are fractions of the replayer, scaled by its pixel size; for
        /// example, BoardCardWidth 0.05 at width 800 gives 40, and the height follows from the card
        /// ratio. Seats are arranged even without a profile, but everything else needs one.
        /// </summary>
        public void OnReplayerSizeChanged()
        {
            Size size = this.ReplayerSize;
            this.Seats?.ForEach((x) => x?.Arrange(size, this.ReplayerProfile, this.TableSize, this.Hand.IsOmaha));

            if (this.ReplayerProfile != null)
            {
                this.BoardCardWidth = this.ReplayerProfile.BoardCardWidth * size.Width;
                this.BoardCardHeight = this.BoardCardWidth * CardView.HeightToWidthRatio;
                this.BoardCardsStartPoint = this.ReplayerProfile.BoardTopLeftCorner.Scale(size.Width, size.Height);
                this.PotStartPoint = this.ReplayerProfile.PotTopLeftCorner.Scale(size.Width, size.Height);
                this.PotChipsStartPoint = this.ReplayerProfile.PotChipsStartPoint.Scale(size.Width, size.Height);
                this.ChipWidth = size.Width * this.ReplayerProfile.ChipWidth;
                this.ColorMarkerWidth = size.Width * this.ReplayerProfile.ColorMarkerWidth;

                this.RunItTwiceBoard?.OnReplayerSizeChanged(size, this.ReplayerProfile);
            }
        }

        public Streets CurrentStreet => this.CurrentHandState.Street;

        /// <summary>
        /// With 5 states, index 3 or lower allows a next action and index 4 does not; an empty list
        /// allows neither a next nor a previous action.
        /// </summary>
        public bool IsNextActionAvailable => this.CurrentHandStateIndex < this.HandStates.Count - 1;

        public bool IsPreviousActionAvailable => this.CurrentHandStateIndex > 0;

        public Streets LastStreet => this.Hand.LastStreet;

        public event Action StateUpdated;

        /// <summary>
        /// Used on the first SetHandState to wrap each seat state, passing the profile, table size
        /// and this view model along.
        /// </summary>
        private ReplayerSeatViewModel ReplayerSeatState(ReplayerSeatState x)
        {
            return new ReplayerSeatViewModel(x, this.ReplayerProfile, this.TableSize, this);
        }

        /// <summary>
        /// Requires IsNextActionAvailable. The index is incremented last because both calls read it
        /// as the state being left.
        /// </summary>
        public void OnNextAction()
        {
            ReplayerHandState handState = this.HandStates[this.CurrentHandStateIndex + 1];
            this.SetHandState(handState, true);
            this.AddAnimationsToNextState(this.HandStates[this.CurrentHandStateIndex], handState);
            this.CurrentHandStateIndex++;
        }

        public void OnPreviousAction()
        {
            // The old index is captured so that the state being left and the target come from
            // fixed positions before the index changes.
            int index = this.CurrentHandStateIndex;
            ReplayerHandState handState = this.HandStates[index - 1];
            this.SetHandState(handState, true);
            this.AddAnimationsToPreviosState(this.HandStates[index], handState);
            this.CurrentHandStateIndex = index - 1;
        }

        /// <summary>
        /// Jumps without animation to the first state of the given street; if there is none,
        /// nothing changes. The index moves after SetHandState, so HandStateChanged reports the old
        /// state as the previous one.
        /// </summary>
        public void OnSwitchStreet(Streets street)
        {
            ReplayerHandState replayerHandState = this.HandStates.FirstOrDefault((ReplayerHandState x) => x.Street == street);
            if (replayerHandState != null)
            {
                this.SetHandState(replayerHandState, false);
                this.CurrentHandStateIndex = this.HandStates.IndexOf(replayerHandState);
            }
        }

        public void OnSkipToEnd()
        {
            // Throws on an empty list, because Last is called outside any try block; no street
            // animations run.
            this.SetHandState(this.HandStates.Last<ReplayerHandState>(), false);
            this.CurrentHandStateIndex = this.HandStates.Count - 1;
        }

        public void OnReset()
        {
            // Returns to the first state without animation and requires at least one state.
            this.SetHandState(this.HandStates[0], false);
            this.CurrentHandStateIndex = 0;
        }
    }
}
