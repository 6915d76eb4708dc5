/*
 * Animates one seat of the hand replayer in response to events raised by its
 * ReplayerSeatViewModel. The view subscribes to the model's animation events whenever the data
 * context changes or the control loads, and drops them on unload or when the context is replaced.
 * The chip handlers compute an offset between a source point (seat centre or pot centre) and the
 * model's ChipsLeftBottomCorner and pass it to AnimateTranslate, which slides an element along a
 * new TranslateTransform and can fade it. Some handlers write bet and chip amounts back into the
 * view model when their motion ends, while the card, glow and action handlers animate opacity and
 * drop-shadow values directly.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using Common;
using ZenreVex.Poker;
using ZenreVex.Replayer.Chips;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Логика взаимодействия для ReplayerSeatView.xaml
    /// </summary>
    public partial class ReplayerSeatView
    {
        public ReplayerSeatView() => InitializeComponent();

        #region Animation Duration
        
        /// <summary>
        /// Length in milliseconds of every AnimateTranslate move and of the fade that runs
        /// alongside it.
        /// </summary>
        public int ChipsAnimationDurationMs = 500;
        /// <summary>
        /// Fade time for the hidden and visible card elements when folding or undoing a fold.
        /// </summary>
        public int FoldAnimationDurationMs = 150;
        /// <summary>
        /// Used twice per action: once for the action text fade-in and once for its fade-out.
        /// </summary>
        public int ActionAnimationDurationMs = 100;
        /// <summary>
        /// Time for the seat glow's blur radius and shadow depth to reach their new values.
        /// </summary>
        public int IsActiveAnimationDurationMs = 100;
        public int ChipsFromPotAtSdAnimDelayMs = 500;
        /// <summary>
        /// How long the action text stays fully shown; it becomes the BeginTime of the fade-out, so
        /// one action takes 100 + 200 + 100 = 400 ms with the defaults.
        /// </summary>
        public int LastActionShowDurationMs { get; } = 200;

        #endregion


        #region ViewModel

        private ReplayerSeatViewModel _viewModel;
        public ReplayerSeatViewModel ViewModel
        {
            get { return _viewModel; }
            set { _viewModel = value; }
        }
        
        /// <summary>
        /// The element moved and faded by the main chip handlers, as opposed to ExtraChips.
        /// </summary>
        public FrameworkElement ChipsView => ChipsStackPanel;
        
        /// <summary>
        /// The explicit cast throws if the new context is not a seat view model, while null passes
        /// through. The old model is unsubscribed first so it stops driving this view.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (ViewModel != null) UnsetModelHandlers(ViewModel);

            ViewModel = (ReplayerSeatViewModel) e.NewValue;

            if (ViewModel != null) SetModelHandlers(ViewModel);
        }

        /// <summary>
        /// Loaded can follow a DataContextChanged that already subscribed; SetModelHandlers removes
        /// before adding, so this does not double the handlers.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            SetModelHandlers(ViewModel);
        }

        /// <summary>
        /// Dropping the handlers on unload stops the model's events from holding this view through
        /// its delegates; a later Loaded adds them again.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            UnsetModelHandlers(ViewModel);
        }

        private void UnsetModelHandlers(ReplayerSeatViewModel vModel)
        {
            if (vModel == null) return;
            vModel.ChipsAnimated -= OnChipsAnimated;
            vModel.ChipsToPotAnimated -= OnChipsToPotAnimated;
            vModel.ChipsBackAnimated -= OnChipsBackAnimated;
            vModel.ExtraChipsAnimated -= OnExtraChipsAnimated;

            vModel.ExtraChipsBackAnimated -= OnExtraChipsBackAnimated;
            vModel.ChipsToPotBackAnimated -= OnChipsToPotBackAnimated;
            vModel.ActionAnimated -= OnActionAnimated;
            vModel.FoldAnimated -= OnFoldAnimated;
            vModel.FoldBackAnimated -= OnFoldBackAnimated;
            vModel.ChipsToWinnerAnimated -= OnChipsToWinnerAnimated;
            vModel.IsActiveAnimated -= OnIsActiveAnimated;
        }

        private void SetModelHandlers(ReplayerSeatViewModel vModel)
        {
            if (vModel == null) return;
            // Removing an absent handler does nothing in C#, so removing first makes repeated
            // calls leave exactly one subscription per event.
            UnsetModelHandlers(vModel);
            vModel.ChipsAnimated += OnChipsAnimated;
            vModel.ChipsToPotAnimated += OnChipsToPotAnimated;
            vModel.ChipsBackAnimated += OnChipsBackAnimated;
            vModel.ExtraChipsAnimated += OnExtraChipsAnimated;

            vModel.ExtraChipsBackAnimated += OnExtraChipsBackAnimated;
            vModel.ChipsToPotBackAnimated += OnChipsToPotBackAnimated;
            vModel.ActionAnimated += OnActionAnimated;
            vModel.FoldAnimated += OnFoldAnimated;
            vModel.FoldBackAnimated += OnFoldBackAnimated;
            vModel.ChipsToWinnerAnimated += OnChipsToWinnerAnimated;
            vModel.IsActiveAnimated += OnIsActiveAnimated;
        }
        #endregion

        #region Handlers
        
        /// <summary>
        /// Chips start at the seat centre, expressed relative to their own corner, and slide to
        /// their laid-out position while fading to 1. Example: centre (100,200) and corner
        /// (150,260) give a start offset of (-50,-60) and an end of (0,0).
        /// </summary>
        public void OnChipsAnimated()
        {
            var betCenter = ViewModel.SeatBounds.Center;
            double xChips = betCenter.X - ViewModel.ChipsLeftBottomCorner.X;
            double yChips = betCenter.Y - ViewModel.ChipsLeftBottomCorner.Y;
            AnimateTranslate(ChipsView, xChips, yChips, 0, 0, EasingMode.EaseOut, EasingMode.EaseInOut, 1, null);
        }

        /// <summary>
        /// Reverse of OnChipsAnimated: the stack slides into the seat centre, fades to 0, and both
        /// amounts are zeroed once the X motion completes.
        /// </summary>
        public void OnChipsBackAnimated()
        {
            var betCenter = ViewModel.SeatBounds.Center;
            double xChips = betCenter.X - ViewModel.ChipsLeftBottomCorner.X;
            double yChips = betCenter.Y - ViewModel.ChipsLeftBottomCorner.Y;
            AnimateTranslate(ChipsView, 0, 0, xChips, yChips, EasingMode.EaseIn, EasingMode.EaseIn, 0, SetBetAmountToZero);
        }

        /// <summary>
        /// The content shows the absolute rounded delta, and opacity is forced to 1 so the fade to
        /// 0 during the move toward the seat is visible. No amounts change here.
        /// </summary>
        public void OnExtraChipsBackAnimated(double deltaChipsAmount, double deltaBetAmount)
        {
            ExtraChips.Content = CreateChipsView(deltaChipsAmount.Rounded(2).Abs());
            ExtraChips.Opacity = 1;
            var betCenter = ViewModel.SeatBounds.Center;
            double xChips = betCenter.X - ViewModel.ChipsLeftBottomCorner.X;
            double yChips = betCenter.Y - ViewModel.ChipsLeftBottomCorner.Y;
            AnimateTranslate(ExtraChips, 0, 0, xChips, yChips, EasingMode.EaseIn, EasingMode.EaseIn, 0, null);
        }

        /// <summary>
        /// With keepOpacity false the fade-in does not hold its end value. The completion callback
        /// then hides ExtraChips outright and adds the absolute deltas to the model that is current
        /// at that moment.
        /// </summary>
        public void OnExtraChipsAnimated(double deltaChipsAmount, double deltaBetAmount)
        {
            ExtraChips.Content = CreateChipsView(deltaChipsAmount.Rounded(2));

            var betCenter = ViewModel.SeatBounds.Center;
            double xChips = betCenter.X - ViewModel.ChipsLeftBottomCorner.X;
            double yChips = betCenter.Y - ViewModel.ChipsLeftBottomCorner.Y;
            AnimateTranslate(ExtraChips, xChips, yChips, 0, 0, EasingMode.EaseOut, EasingMode.EaseIn, 1,
                             () =>
                             {
                                 var viewModel = ViewModel;
                                 if (viewModel != null)
                                 {
                                     viewModel.BetAmount += deltaBetAmount.Rounded(2).Abs();
                                     viewModel.ChipsAmount += deltaChipsAmount.Abs();
                                 }
                                 if (ExtraChips != null) ExtraChips.Opacity = 0;
                             }, false);
        }

        /// <summary>
        /// FillBehavior.Stop on both the move and the fade means that after completion the element
        /// returns to its layout position and earlier opacity, in the same callback that zeroes the
        /// amounts.
        /// </summary>
        public void OnChipsToPotAnimated(Point potCenter)
        {
            var viewModel = ViewModel;
            if (viewModel == null) return;

            AnimateTranslate(ChipsView, 0, 0,
                             (potCenter.X - viewModel.ChipsLeftBottomCorner.X),
                             (potCenter.Y - viewModel.ChipsLeftBottomCorner.Y),
                             EasingMode.EaseInOut, EasingMode.EaseInOut, 0, SetBetAmountToZero, false, 0,
                             FillBehavior.Stop);
        }

        /// <summary>
        /// The stack is made transparent, placed at the pot, and slid back to its own spot while
        /// fading to 1.
        /// </summary>
        public void OnChipsToPotBackAnimated(Point potCenterPoint)
        {
            ChipsView.Opacity = 0;
            var viewModel = ViewModel;
            var fromX = -viewModel.ChipsLeftBottomCorner.X + potCenterPoint.X;
            var fromY = -viewModel.ChipsLeftBottomCorner.Y + potCenterPoint.Y;
            AnimateTranslate(ChipsView, fromX, fromY, 0, 0, EasingMode.EaseInOut, EasingMode.EaseInOut, 1, null);
        }

        /// <summary>
        /// An active seat grows a glow of blur radius 15 and depth 5; an inactive one shrinks both
        /// to 0 over the same duration.
        /// </summary>
        public void OnIsActiveAnimated()
        {
            if (ViewModel.IsActive)
            {
                SeatGlow.BeginAnimation(DropShadowEffect.BlurRadiusProperty,
                                        new DoubleAnimation(15, TimeSpan.FromMilliseconds(IsActiveAnimationDurationMs)));
                SeatGlow.BeginAnimation(DropShadowEffect.ShadowDepthProperty,
                                        new DoubleAnimation(5, TimeSpan.FromMilliseconds(IsActiveAnimationDurationMs)));
            }
            else
            {
                SeatGlow.BeginAnimation(DropShadowEffect.BlurRadiusProperty,
                                        new DoubleAnimation(0, TimeSpan.FromMilliseconds(IsActiveAnimationDurationMs)));
                SeatGlow.BeginAnimation(DropShadowEffect.ShadowDepthProperty,
                                        new DoubleAnimation(0, TimeSpan.FromMilliseconds(IsActiveAnimationDurationMs)));
            }
        }

        /// <summary>
        /// The stack travels from the pot's chip start point to the seat's chip position. Passing
        /// -1 as opacityTo leaves its opacity untouched.
        /// </summary>
        public void OnChipsToWinnerAnimated(double wonchips, double wonamount)
        {
            var potCenter = ViewModel.ParentHandViewModel.PotChipsStartPoint;
            var fromX = potCenter.X - ViewModel.ChipsLeftBottomCorner.X;
            var fromY = potCenter.Y - ViewModel.ChipsLeftBottomCorner.Y;
            
            AnimateTranslate(ChipsView, fromX, fromY, 0, 0, EasingMode.EaseInOut, EasingMode.EaseInOut, -1, null);
        }
        

        /// <summary>
        /// Hidden cards fade back in only when the model holds at least one; visible cards fade in
        /// whenever their list exists, even if it is empty.
        /// </summary>
        public void OnFoldBackAnimated()
        {
            if (ViewModel == null) return;
            if (ViewModel.HiddenCards != null && ViewModel.HiddenCards.Count > 0)
            {
                HiddenCards.Opacity = 0;
                HiddenCards.AnimateOpacity(1, FoldAnimationDurationMs);
            }
            if (ViewModel.VisibleCards != null)
            {
                VisibleCards.Opacity = 0;
                VisibleCards.AnimateOpacity(1, FoldAnimationDurationMs);
            }

        }

        /// <summary>
        /// Each card group has its flag raised so it stays shown while fading to 0. Because the
        /// fade uses FillBehavior.Stop, the completion callback clears the flag again.
        /// </summary>
        public void OnFoldAnimated()
        {
            if (ViewModel == null) return;
            if (ViewModel.HiddenCards != null && ViewModel.HiddenCards.Count > 0)
            {
                ViewModel.IsCardsHidden = true;
                HiddenCards.AnimateOpacity(0, FoldAnimationDurationMs, fillBehavior: FillBehavior.Stop,
                                      onCompleted: () => { ViewModel.IsCardsHidden = false; }); // In case model wasn't reset we should do it for normal hand cards visibility
            }
            if (ViewModel.VisibleCards != null && ViewModel.VisibleCards.Count > 0)
            {
                ViewModel.IsCardsVisible = true;
                VisibleCards.AnimateOpacity(0, FoldAnimationDurationMs, fillBehavior: FillBehavior.Stop,
                                       onCompleted: () => { ViewModel.IsCardsVisible = false; }); // In case model wasn't reset we should do it for normal hand cards visibility
            }
        }

        /// <summary>
        /// The nickname is hidden while the action text fades in. The completion callback then
        /// schedules the fade-out after LastActionShowDurationMs. If the seat has no parent hand,
        /// the text stays shown and the nickname stays hidden.
        /// </summary>
        public void OnActionAnimated(ActionTypes actionType)
        {
            NicknameTextBlock.Opacity = 0;
            DoubleAnimation animation = new DoubleAnimation {To = 1, Duration = TimeSpan.FromMilliseconds(ActionAnimationDurationMs)};
            animation.Completed += delegate(object sender, EventArgs args)
                                   {
                                       ReplayerHandViewModel handVm = ViewModel?.ParentHandViewModel;
                                       if (handVm == null) return;
                                       var doubleAnimation = new DoubleAnimation
                                                         {
                                                             To = 0,
                                                             Duration = TimeSpan.FromMilliseconds(ActionAnimationDurationMs),
                                                             BeginTime = TimeSpan.FromMilliseconds(LastActionShowDurationMs),
                                                         };
                                       doubleAnimation.Completed += delegate(object s, EventArgs e)
                                                          {
                                                              // The nickname returns only when the action text has
                                                              // actually ended up transparent.
                                                              if (ActionTextBlock.Opacity.IsAlmostZero())
                                                                  NicknameTextBlock.Opacity = 1;
                                                          };
                                       ActionTextBlock.BeginAnimation(UIElement.OpacityProperty, doubleAnimation);
                                   };
            ActionTextBlock.BeginAnimation(UIElement.OpacityProperty, animation);
            // The text is set right after the fade-in starts, so the new label is already shown as
            // the fade-in begins.
            ActionTextBlock.Text = actionType.ToLongAbbr().ToUpper();
        }
        #endregion
        
        #region Animation

        /// <summary>
        /// Moves view from offset (fromX, fromY) to (toX, toY) over ChipsAnimationDurationMs with
        /// separate exponential easing per axis, after delayMs. A negative opacityTo skips the
        /// fade, and keepOpacity decides whether the faded value is held or dropped when it ends.
        /// </summary>
        public void AnimateTranslate(FrameworkElement view,
                                     double fromX, double fromY,
                                     double toX, double toY,
                                     EasingMode easeX, EasingMode easeY,
                                     double opacityTo,
                                     Action onCompleted, bool keepOpacity = true, int delayMs = 0,
                                     FillBehavior fillBehavior = FillBehavior.HoldEnd)
        {
            // A new transform replaces any earlier one, so translate animations still running on
            // the old transform no longer move the view.
            TranslateTransform transform = new TranslateTransform(fromX, fromY);
            view.RenderTransform = transform;
            DoubleAnimation xAnim = new DoubleAnimation
                                    {
                                        To = toX,
                                        Duration = TimeSpan.FromMilliseconds(ChipsAnimationDurationMs),
                                        EasingFunction = new ExponentialEase {EasingMode = easeX},
                                        BeginTime = TimeSpan.FromMilliseconds(delayMs),
                                        FillBehavior = fillBehavior
                                    };
            DoubleAnimation yAnim = new DoubleAnimation
                                    {
                                        To = toY,
                                        Duration = TimeSpan.FromMilliseconds(ChipsAnimationDurationMs),
                                        EasingFunction = new ExponentialEase {EasingMode = easeY},
                                        BeginTime = TimeSpan.FromMilliseconds(delayMs),
                                        FillBehavior = fillBehavior
                                    };
            // Only the X animation reports completion; Y has the same duration and start, so both
            // end together.
            if (onCompleted != null) xAnim.Completed += delegate { onCompleted(); };
            transform.BeginAnimation(TranslateTransform.XProperty, xAnim);
            transform.BeginAnimation(TranslateTransform.YProperty, yAnim);
            // Fades toward zero ease in and fades toward any other value ease out, with the same
            // delay as the move.
            if (opacityTo >= 0)
                view.AnimateOpacity(opacityTo, ChipsAnimationDurationMs,
                                    new ExponentialEase(){ EasingMode = opacityTo.IsAlmostZero() ? EasingMode.EaseIn : EasingMode.EaseOut },
                                    keepOpacity ? FillBehavior.HoldEnd : FillBehavior.Stop,
                                    delayMs: delayMs);
        }
        #endregion
        #region Methods

        /// <summary>
        /// Builds a chip stack for an amount, splitting it into the profile's chip denominations
        /// and grouping them into heaps limited by the profile's heap count and chips-per-heap
        /// settings.
        /// </summary>
        public ChipsView CreateChipsView(double chipsAmount)
        {
            return new ChipsView
            {
                ChipWidth = ViewModel.ChipWidth,
                Chips =
                    ChipHelper.GetChipHeaps(ChipHelper.GetChips(chipsAmount, ViewModel.ReplayerProfile.Chips),
                                            ViewModel.ReplayerProfile.MaxChipHeapsInBet, ViewModel.ReplayerProfile.MaxChipsInHeap)
            };
        }
        
        /// <summary>
        /// Clears both the bet and chip amounts; the chip handlers pass it as their completion
        /// action after the chips leave the seat.
        /// </summary>
        public void SetBetAmountToZero()
        {
            ViewModel.BetAmount = 0;
            ViewModel.ChipsAmount = 0;
        }
        #endregion
    }
}
