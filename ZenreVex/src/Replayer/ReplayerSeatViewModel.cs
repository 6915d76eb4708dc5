using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Config;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// One seat of the replayer. SetState shows a state at once; the AnimateStateSwitch methods
    /// then raise the events the seat view animates, comparing the state left with the new one.
    /// </summary>
    public class ReplayerSeatViewModel : ObservableObject
    {
        public ReplayerHandViewModel ParentHandViewModel { get; }
        public ReplayerProfile ReplayerProfile { get; private set; }
        public int SeatNmb { get; }

        public event Action ChipsAnimated;
        public event Action<Point> ChipsToPotAnimated;
        public event Action ChipsBackAnimated;
        public event Action<double, double> ExtraChipsAnimated;
        public event Action<double, double> ExtraChipsBackAnimated;
        public event Action<Point> ChipsToPotBackAnimated;
        public event Action<ActionTypes> ActionAnimated;
        public event Action FoldAnimated;
        public event Action FoldBackAnimated;
        public event Action<double, double> ChipsToWinnerAnimated;
        public event Action IsActiveAnimated;

        private string nickname;
        public string Nickname { get => nickname; set { nickname = value; RaisePropertyChanged(); } }

        private double stack;
        /// <summary>The stack behind, in big blinds or money as ConfigReplayer says.</summary>
        public double Stack { get => stack; set { stack = value; RaisePropertyChanged(); } }

        private double betAmount;
        /// <summary>The bet label, in big blinds or money as ConfigReplayer says.</summary>
        public double BetAmount { get => betAmount; set { betAmount = value; RaisePropertyChanged(); } }

        private double chipsAmount;
        /// <summary>The money the bet's chips are built from.</summary>
        public double ChipsAmount { get => chipsAmount; set { chipsAmount = value; RaisePropertyChanged(); } }

        private bool isActive;
        public bool IsActive { get => isActive; set { isActive = value; RaisePropertyChanged(); } }

        private List<Card> hiddenCards;
        /// <summary>Card backs of a player whose cards are unknown.</summary>
        public List<Card> HiddenCards { get => hiddenCards; set { hiddenCards = value; RaisePropertyChanged(); } }

        private List<Card> visibleCards;
        public List<Card> VisibleCards { get => visibleCards; set { visibleCards = value; RaisePropertyChanged(); } }

        private bool isCardsHidden;
        public bool IsCardsHidden { get => isCardsHidden; set { isCardsHidden = value; RaisePropertyChanged(); } }

        private bool isCardsVisible;
        public bool IsCardsVisible { get => isCardsVisible; set { isCardsVisible = value; RaisePropertyChanged(); } }

        private ReplayerSeatBounds seatBounds;
        public ReplayerSeatBounds SeatBounds { get => seatBounds; set { seatBounds = value; RaisePropertyChanged(); } }

        private Point chipsLeftBottomCorner;
        public Point ChipsLeftBottomCorner { get => chipsLeftBottomCorner; set { chipsLeftBottomCorner = value; RaisePropertyChanged(); } }

        private double chipWidth;
        public double ChipWidth { get => chipWidth; set { chipWidth = value; RaisePropertyChanged(); } }

        public ReplayerSeatViewModel(ReplayerSeatState state, ReplayerProfile profile, int tableSize, ReplayerHandViewModel parent)
        {
            ParentHandViewModel = parent;
            ReplayerProfile = profile;
            SeatNmb = state.SeatNmb;
            SetState(state);
        }

        /// <summary>
        /// The config picks big blinds or money, rounded to 2 places.
        /// </summary>
        private static double Shown(double amount, double amountInBB) =>
            (ConfigReplayer.I.ShowBbsInsteadOfAmounts ? amountInBB : amount).Rounded(2);

        public void SetState(ReplayerSeatState state)
        {
            Nickname = state.Nickname;
            Stack = Shown(state.Stack, state.StackInBB);
            BetAmount = Shown(state.BetAmount, state.BetAmountInBB);
            // Chips always use money, even when labels show big blinds.
            ChipsAmount = state.BetAmount.Rounded(2);
            // A seat is active only in the state where it took the action.
            IsActive = state.Action != null;
            // Omaha gets 4 card backs, otherwise 2. Without a hand the default is 2.
            var cardsCount = ParentHandViewModel?.Hand != null && ParentHandViewModel.Hand.IsOmaha ? 4 : 2;
            VisibleCards = state.Cards?.ToList();
            // Unknown cards become one null per back. Known cards need no backs.
            HiddenCards = state.Cards == null ? Enumerable.Repeat<Card>(null, cardsCount).ToList() : new List<Card>();
            // Folded seats show neither cards nor backs.
            IsCardsVisible = !state.IsFolded && state.Cards != null;
            IsCardsHidden = !state.IsFolded && state.Cards == null;
        }

        public void AnimateStateSwitchToNext(ReplayerSeatState prev, ReplayerSeatState next)
        {
            // This fires whenever activity flips, in either direction.
            if ((prev.Action != null) != (next.Action != null)) IsActiveAnimated?.Invoke();
            if (next.Action != null) ActionAnimated?.Invoke(next.Action.Type);
            if (next.IsFolded && !prev.IsFolded) FoldAnimated?.Invoke();

            // Only a rise beyond the almost-equal tolerance animates. A rise from zero uses plain
            // chips; a rise on an existing bet uses extra chips. The deltas are money and shown
            // amount. Example: 2 to 6 with a big blind of 2, shown in big blinds, gives 4 and 2.
            if (next.BetAmount > prev.BetAmount && !next.BetAmount.IsAlmostEqual(prev.BetAmount))
            {
                if (prev.BetAmount.IsAlmostZero())
                    ChipsAnimated?.Invoke();
                else
                {
                    // The extra chips fly in on top of the old bet, which the view raises by the
                    // deltas when they arrive.
                    BetAmount = Shown(prev.BetAmount, prev.BetAmountInBB);
                    ChipsAmount = prev.BetAmount.Rounded(2);
                    ExtraChipsAnimated?.Invoke(next.BetAmount - prev.BetAmount, Shown(next.BetAmount, next.BetAmountInBB) - BetAmount);
                }
            }

            // This fires only when AmountWon first turns positive. A zero big blind falls back to
            // the amount itself. Example: winning 30 with a big blind of 2 shows 15 in big-blind
            // mode.
            if (next.AmountWon > 0 && prev.AmountWon <= 0)
            {
                ChipsAmount = next.AmountWon.Rounded(2);
                var bb = ParentHandViewModel?.Hand?.BBAmount ?? 0;
                BetAmount = Shown(next.AmountWon, bb > 0 ? next.AmountWon / bb : next.AmountWon);
                ChipsToWinnerAnimated?.Invoke(ChipsAmount, BetAmount);
            }
        }

        public void AnimateStateSwitchToPrevious(ReplayerSeatState prev, ReplayerSeatState next)
        {
            if ((prev.Action != null) != (next.Action != null)) IsActiveAnimated?.Invoke();
            if (!next.IsFolded && prev.IsFolded) FoldBackAnimated?.Invoke();

            // Stepping back, a bet dropping to zero slides its chips home. A partial drop passes
            // negative deltas: 6 to 2 gives -4. A bet that grows while stepping back comes out of
            // the pot, which needs ParentHandViewModel set.
            if (next.BetAmount < prev.BetAmount && !next.BetAmount.IsAlmostEqual(prev.BetAmount))
            {
                if (next.BetAmount.IsAlmostZero())
                {
                    // The old bet stays shown while its chips slide back into the seat.
                    BetAmount = Shown(prev.BetAmount, prev.BetAmountInBB);
                    ChipsAmount = prev.BetAmount.Rounded(2);
                    ChipsBackAnimated?.Invoke();
                }
                else
                    ExtraChipsBackAnimated?.Invoke(next.BetAmount - prev.BetAmount, next.BetAmountInBB - prev.BetAmountInBB);
            }
            else if (next.BetAmount > prev.BetAmount && !next.BetAmount.IsAlmostEqual(prev.BetAmount))
                ChipsToPotBackAnimated?.Invoke(ParentHandViewModel.PotChipsStartPoint);
        }

        public void RaiseChipsToPotAnimated(Point potCenter)
        {
            ChipsToPotAnimated?.Invoke(potCenter);
        }

        /// <summary>
        /// Seats sit on an ellipse round the table, seat 1 at the bottom, going clockwise; the bet
        /// lies 40% of the way from the seat towards the table centre.
        /// </summary>
        public void Arrange(Size size, ReplayerProfile profile, int tableSize, bool isOmaha)
        {
            ReplayerProfile = profile;
            // A zero or negative tableSize leaves the layout unchanged and avoids a division by
            // zero.
            if (tableSize <= 0) return;
            // Seat 1 is at angle π/2, the bottom, since screen Y grows downwards. In 6-max, seat 2
            // is at 150°: centre about (0.136 W, 0.70 H).
            var angle = Math.PI / 2 + 2 * Math.PI * (SeatNmb - 1) / tableSize;
            var center = new Point(size.Width * (0.5 + 0.42 * Math.Cos(angle)), size.Height * (0.5 + 0.40 * Math.Sin(angle)));
            // Omaha seats are wider to fit four cards, and height is 0.6 of width. At 1000 px that
            // is 120×72, or 160×96 for Omaha.
            var width = size.Width * (isOmaha ? 0.16 : 0.12);
            var height = width * 0.6;
            SeatBounds = new ReplayerSeatBounds(new Rect(center.X - width / 2, center.Y - height / 2, width, height));
            ChipsLeftBottomCorner = new Point(center.X + (size.Width / 2 - center.X) * 0.4, center.Y + (size.Height / 2 - center.Y) * 0.4);
            if (profile != null) ChipWidth = size.Width * profile.ChipWidth;
        }
    }
}
