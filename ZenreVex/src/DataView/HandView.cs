/*
 * Renders one poker hand as a WPF row for a list: the focus player's hole cards with an optional
 * group label and blinds, then the board, pot and actions for every street the hand reached, with
 * an inner grid holding the blinds or date and an optional marked-hand label. The constructor
 * copies hand, focus player and group from HandViewProps, reads the marked state, builds the
 * visuals through UpdateView, builds the context menu, and enables dragging of the hand. Every
 * layout choice is read from ConfigHandView while the elements are built: group and pot placement,
 * action rows, amounts in big blinds, fonts and colours. Marking through the menu goes to the
 * shared IMarkedHandsProvider and then to OnIsMarkedChanged, which adds or removes the label
 * inside the grid that UpdateView created.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Common;
using Common.Helpers;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataView.Controls;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Properties;
using ZenreVex.Replayer;
using MaterialGglDesign;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A Grid of three columns (auto, star, auto) whose content is built once in the constructor;
    /// the Create* helpers return new elements or append them to a panel they are given.
    /// </summary>
    public class HandView : Grid
    {
        private readonly HandViewProps props;
        /// <summary>
        /// Shared by every HandView and passed to WithFontOptions when action runs are styled.
        /// </summary>
        public static BrushCache PositionsBrushCache = new BrushCache();
        public static Brush SeparatorBrush = "#26ffffff".ToBrush();
        private Hand hand;
        private string playerInFocus;
        private string filterGroupAbbr;
        private readonly ConfigHandView config;
        private bool isMarked;
        /// <summary>
        /// Resolved once for the type from Workflow and may be null; the constructor then treats
        /// the hand as unmarked.
        /// </summary>
        private static readonly IMarkedHandsProvider _markedHandsProvider = Workflow.Get<IMarkedHandsProvider>();
        /// <summary>
        /// Created empty in the constructor and placed into bottomContent by UpdateView, which
        /// fills a separate local panel of the same name instead.
        /// </summary>
        private readonly StackPanel cardsRootPanel;
        /// <summary>
        /// Created collapsed by UpdateView and made visible only by ShowQuickNoteMenu once note
        /// groups exist.
        /// </summary>
        private ContentControl noteMenuContentControlButton;
        public FrameworkElement _markedHandLabel;
        /// <summary>
        /// Created by UpdateView; AddMarkLabel and OnIsMarkedChanged put the marked label into it,
        /// so they need UpdateView to have run.
        /// </summary>
        private Grid bottomContent;
        public Hand Hand { get => hand; set => hand = value; }
        public string PlayrInFocus { get => playerInFocus; set => playerInFocus = value; }
        public string FilterGroupAbbr { get => filterGroupAbbr; set => filterGroupAbbr = value; }
        /// <summary>
        /// Uses the per-view config when one is held and otherwise the shared ConfigHandView.I.
        /// </summary>
        private ConfigHandView Config => config ?? ConfigHandView.I;
        /// <summary>
        /// Created on first access and reused afterwards, so unmarking and marking again moves the
        /// same element back.
        /// </summary>
        public FrameworkElement MarkedHandLabel => _markedHandLabel ?? (_markedHandLabel = new MarkedHandLabelView());

        /// <summary>
        /// Builds the props from the hand and the focus player name, then follows the main
        /// constructor.
        /// </summary>
        public HandView(Hand hand, string playerInFocus) : this(HandViewProps.Create(hand).Player(playerInFocus).Build())
        {
        }

        /// <summary>
        /// Columns: the cards and actions, then the blinds and date; a marked hand shows its label.
        /// The view drags its hand.
        /// </summary>
        public HandView(HandViewProps props)
        {
            // props stays referenced for the whole life of the view because the hand-details menu
            // command opens the plot from it.
            this.props = props;
            hand = props.Hand;
            playerInFocus = props.ProvidePlayerInFocus();
            filterGroupAbbr = props.Group?.Name;
            cardsRootPanel = new StackPanel { Orientation = Orientation.Horizontal };
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            // Read before UpdateView, because UpdateView adds the marked label when this flag is
            // true.
            isMarked = _markedHandsProvider != null && _markedHandsProvider.IsHandMarked(hand);
            UpdateView();
            BuildMenu(hand);
            // With StartDragEvent enabled, OnPreviewDragInitiated starts a drag that carries this
            // view's hand.
            StartDragEvent.SetEnabled(this, true);
            StartDragEvent.AddDragInitiatedHandler(this, OnPreviewDragInitiated);
        }

        private void OnPreviewDragInitiated(object sender, RoutedEventArgs e)
        {
            try
            {
                // DoDragDrop does not return until the drop ends; the hand is the only data added
                // to the DragInfo.
                DragDrop.DoDragDrop(this, new DragInfo().AddData(Hand),
                    DragDropEffects.All);

                // Marking the event handled stops it from routing further once the drag has been
                // started.
                e.Handled = true;
            }
            catch (Exception exception)
            {
                // Failures are logged instead of thrown, so a failed drag leaves the view
                // unchanged.
                LogSessions.Main.LogExceptionUnique($"in {nameof(HandView)}.OnPreviewDragInitiated", exception);
            }
        }

        /// <summary>
        /// Called from the constructor; every call appends a new set of children and reassigns
        /// noteMenuContentControlButton and bottomContent.
        /// </summary>
        public void UpdateView()
        {
            Background = Config.BackgroundColor.ToBrush();

            // Null when there is no focus player or the player is not in the hand; the hole-card
            // block is then skipped.
            List<Card> defaultCards = GetHeroCards();
            // This local panel shadows the cardsRootPanel field; all street content goes here,
            // while the field is the panel later put into bottomContent.
            StackPanel cardsRootPanel = this.AddChild(new StackPanel { Orientation = Orientation.Horizontal }, 1).WithMargin(0, 8, 8, 8);

            //ADD btn
            noteMenuContentControlButton = new ContentControl
            {
                Visibility = Visibility.Collapsed
            }.WithMargin(4, 0, 0, 0);
            // Added first so the note menu button sits at the start of the row, ahead of group,
            // blinds and cards.
            cardsRootPanel.AddChild(noteMenuContentControlButton);

            // The wrapping variant places each word of the group name on its own line beside the
            // cards.
            if (Config.IsGroupToTheLeftOfCards && FilterGroupAbbr != null)
            {
                cardsRootPanel.Children.Add(CreateGroupTextBlock(true).WithMargin(4, 0, 0, 0).AlignLeftCenter());
            }

            if (Config.ShowBlindsLevelBeforeCards)
            {
                cardsRootPanel.Children.Add(CreateBlindsView().WithMargin(8, 0, 0, 0).AlignLeftCenter());
            }

            if (defaultCards != null)
            {
                // Group placement is checked in order: above the cards, then under them; otherwise
                // the cards appear without a group label here.
                if (FilterGroupAbbr != null)
                {
                    if (Config.IsGroupAboveBoardCards)
                    {
                        cardsRootPanel.Children.Add(new StackPanel().WithChildren(
                                CreateGroupTextBlock().AlignLeftCenter(),
                                CreateCardsView(defaultCards)
                                    .WithMargin(0, 8, 0, 0))
                            .WithMargin(8, 0, 0, 0)
                            .AlignLeftCenter());
                    }
                    else if (Config.IsGroupUnderBoardCards)
                    {
                        cardsRootPanel.Children.Add(new StackPanel().WithChildren(
                                CreateCardsView(defaultCards)
                                    .AlignToLeft(),
                                CreateGroupTextBlock().WithMargin(0, 8, 0, 0).AlignToLeft())
                            .AlignLeftCenter());
                    }
                    else
                    {
                        cardsRootPanel.Children.Add(
                            CreateCardsView(defaultCards)
                                .WithMargin(8, 0, 0, 0));
                    }

                }
                else
                {
                    cardsRootPanel.Children.Add(
                        CreateCardsView(defaultCards)
                            .WithMargin(8, 0, 0, 0));
                }
            }

            // When nobody voluntarily put money in, the row shows a dimmed message instead of
            // preflop actions.
            if (props.Hand.SomebodyDidVip)
            {
                CreateActionsOnStreet(Streets.Preflop, cardsRootPanel);
            }
            else
            {
                cardsRootPanel.AddTextBlock("Everyone folded preflop")
                    .AlignLeftCenter()
                    .WithForeground(Config.InfoColor)
                    .WithMargin(16, 0, 0, 0)
                    .WithOpacity(0.8);
            }

            // Streets are compared by their enum values, so a hand whose last street is Turn draws
            // Flop and Turn but not River.
            if ((int) Hand.LastStreet >= (int) Streets.Flop)
                CreateStreet(Streets.Flop, cardsRootPanel);
            if ((int) Hand.LastStreet >= (int) Streets.Turn)
                CreateStreet(Streets.Turn, cardsRootPanel);
            if ((int) Hand.LastStreet >= (int) Streets.River)
                CreateStreet(Streets.River, cardsRootPanel);

            // The inner grid has two auto-width columns: the date or blinds go in its second one.
            bottomContent = this.AddChild(new Grid().AddColumns(2, GridLength.Auto), 2)
                .WithMargin(2, 0, 8, 0);

            bottomContent.Children.Add(this.cardsRootPanel.WithMargin(0));

            // If blinds were already drawn before the cards, only the date goes here, whatever
            // DisplayDatePlayed says; otherwise blinds come first and the date is included only
            // when DisplayDatePlayed is set.
            if (Config.ShowBlindsLevelBeforeCards)
            {

                bottomContent.AddChild(CreateDateTextBlock().AlignRightCenter(), 1);
            }
            else
            {
                bottomContent.AddChild(new StackPanel().WithChildren(
                        CreateBlindsView().AlignLeftTop(),
                        (props.Options.DisplayDatePlayed ? CreateDateTextBlock().AlignLeftBottom() : null))
                    .AlignRightCenter(), 1);
            }

            // Added last, after bottomContent exists, so a hand marked before construction shows
            // its label at once.
            if (isMarked) AddMarkLabel();
        }

        /// <summary>
        /// Appends one street's board, pot and actions to rootPanel, in the layout chosen by the
        /// pot placement settings.
        /// </summary>
        public void CreateStreet(Streets street, StackPanel rootPanel)
        {
            // With run it twice, streets after the run-out street are skipped except the river,
            // which draws both boards. Example: run out on the flop, so Turn returns here and
            // River shows two card rows.
            if (Hand.ContainsRunItTwice &&
                Hand.RunItTwiceBoard.RunItTwiceStreet < street &&
                street != Streets.River)
            {
                return;
            }

            // Pot placement is checked in order: above the board, under it, otherwise beside it to
            // the right.
            if (Config.IsPotAboveBoardCards)
            {
                rootPanel.Children.Add(new StackPanel().WithChildren(
                    CreatePotTextBlock(street).AlignToCenter(),
                    CreateCardsView(Hand, street).WithMargin(15, 0, 0, 0).AlignLeftCenter()
                ));
            }
            else if (Config.IsPotUnderBoardCards)
            {
                rootPanel.Children.Add(new StackPanel().WithChildren(
                        CreateCardsView(Hand, street),
                        CreatePotTextBlock(street).AlignToCenter())
                    .WithMargin(15, 0, 0, 0)
                    .AlignLeftCenter());
            }
            else
            {
                rootPanel.Children.Add(
                    CreateCardsView(Hand, street).WithMargin(15, 0, 0, 0).AlignLeftCenter());
                rootPanel.Children.Add(CreatePotTextBlock(street).WithMargin(4, 0, 0, 0).AlignLeftCenter());
            }

            // Actions always come after the board and pot, so the row reads cards, pot, actions
            // for each street.
            CreateActionsOnStreet(street, rootPanel);
        }

        /// <summary>
        /// Returns the focus player's hole cards, or null when there is no focus player or
        /// FindPlayer does not find the name.
        /// </summary>
        public List<Card> GetHeroCards()
        {
            if (PlayrInFocus != null)
            {
                PlayerInHand player = Hand.FindPlayer(PlayrInFocus);

                if (player != null)
                {
                    return player.ListCards;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds one action as a text block: the type abbreviation plus an optional amount, then
        /// an optional effective stack in brackets, with the nickname as tooltip.
        /// </summary>
        public TextBlock CreateActionTextBlock(ActionInHand action, bool showEffStacksize)
        {
            TextBlock actionTextBlock;
            actionTextBlock = new TextBlock {ToolTip = action.Nickname};
            // The amount is left off when ToNotShowAmount is set or AmountEff is zero or less;
            // this check uses AmountEff even when amounts are shown in big blinds. A raise of 12.6
            // BB shows the abbreviation followed by 13.
            actionTextBlock.Inlines.Add(new Run{Text = action.Type.ToShortAbr()
                    + (Config.ToNotShowAmount || action.AmountEff <= 0
                        ? null : GetActionAmount(action).ToString(CultureInfo.InvariantCulture))}
                .WithFontOptions(new FontOptions
                {
                    FontSize = action.Nickname == PlayrInFocus ? Config.HerosActionFontSize : Config.ActionFontSize,
                    Foreground = GetActionForeground(action),
                    IsBold = Config.IsHerosActionBold && action.Nickname == PlayrInFocus,
                    IsUnderlined = action.Nickname == PlayrInFocus
                }, PositionsBrushCache));

            // The stack text uses the installed UI culture, so its decimal separator can differ
            // from the invariant-formatted amount before it.
            if (showEffStacksize)
            {
                actionTextBlock.Inlines.Add(new Run
                    {
                        Text = "(" + GetEffStacksize(action).ToString(CultureInfo.InstalledUICulture) + ")",
                        BaselineAlignment = BaselineAlignment.Center
                    }
                    .WithFontOptions(new FontOptions
                    {
                        FontSize = Config.StacksizeFontSize,
                        Foreground = Config.PotColor
                    }));
            }

            return actionTextBlock;
        }

        /// <summary>
        /// Does nothing when the state is unchanged, so repeated calls never add the label twice.
        /// </summary>
        public void OnIsMarkedChanged(bool isMarked)
        {
            if (isMarked == this.isMarked)
                return;
            this.isMarked = isMarked;
            if (isMarked)
            {
                AddMarkLabel();
            }
            else if (_markedHandLabel != null)
            {
                // Removes the label from bottomContent; the cached element is kept for later
                // reuse.
                bottomContent.Children.Remove(this._markedHandLabel);
            }
        }

        private void AddMarkLabel()
        {
            // The label goes into bottomContent aligned to the top right, over the blinds and date
            // cells.
            bottomContent.AddChild(MarkedHandLabel.AlignRightTop(), 0, 0, 2, 2);
        }

        /// <summary>
        /// Values under 5 keep two decimals and larger ones are rounded to whole numbers, in big
        /// blinds or currency depending on AmountInBB. Example: 3.456 gives 3.46 and 12.6 gives 13.
        /// Math.Round rounds halves to even by default, so 12.5 gives 12.
        /// </summary>
        public double GetActionAmount(ActionInHand action)
        {
            if (Config.AmountInBB)
            {
                if (action.AmountEffInBB < 5)
                {
                    return Math.Round(action.AmountEffInBB, 2);
                }

                return Math.Round(action.AmountEffInBB);
            }

            if (action.AmountEff < 5)
            {
                return Math.Round(action.AmountEff, 2);
            }

            return Math.Round(action.AmountEff);
        }
        /// <summary>
        /// Uses the same thresholds as GetActionAmount but rounds with Rounded: 4.321 BB gives 4.32
        /// and 37.8 BB gives 38.
        /// </summary>
        public double GetEffStacksize(ActionInHand action)
        {
            if (Config.AmountInBB)
            {
                if (action.EffStacksizeInBB < 5)
                {
                    return action.EffStacksizeInBB.Rounded(2);
                }

                return action.EffStacksizeInBB.Rounded(0);
            }

            if (action.EffStacksize < 5)
            {
                return action.EffStacksize.Rounded(2);
            }

            return action.EffStacksize.Rounded(0);
        }

        /// <summary>
        /// Colour depends on the acting player's table position; the action's nickname must match a
        /// player in the hand.
        /// </summary>
        public string GetActionForeground(ActionInHand action)
        {
            return Config.GetActionForeground(Hand.FindPlayer(action.Nickname).Position);
        }

        /// <summary>
        /// A street after the run-it-twice street yields an empty element, or on the river a
        /// vertical stack of the two run-out boards; any other street shows the hand's cards for
        /// that street.
        /// </summary>
        public FrameworkElement CreateCardsView(Hand hand, Streets street)
        {
            if (hand.ContainsRunItTwice && street > hand.RunItTwiceBoard.RunItTwiceStreet)
            {
                if (street != Streets.River)
                {
                    return new FrameworkElement();
                }
                return new StackPanel().WithChildren(
                    CreateCardsView(hand.RunItTwiceBoard.RunnedCards1.GetCards()).WithMargin(6, 0, 0, Config.CardLeftMargin),
                    CreateCardsView(hand.RunItTwiceBoard.RunnedCards2.GetCards()).WithMargin(6, Config.CardLeftMargin, 0, 0));
            }

            return CreateCardsView(hand.GetCardsOnStreet(street));
        }

        /// <summary>
        /// Each card gets CardLeftMargin on its left; an empty list gives an empty horizontal
        /// panel, and the list must not be null.
        /// </summary>
        public FrameworkElement CreateCardsView(List<Card> cards)
        {
            var panel = new StackPanel();
            panel.Orientation = Orientation.Horizontal;

            var children = cards.Select(v => new CardView(v).WithMargin(Config.CardLeftMargin,0,0,0)).ToArray();
            
            return panel.WithChildren(children);
        }

        public TextBlock CreatePotTextBlock(Streets street)
        {
            // The street's starting pot is rounded to a whole number, in big blinds or currency.
            // Example: 7.6 BB becomes 8, shown as "(8)" when IsPotInScopes is set, else "8".
            double amountInCurrency = Config.AmountInBB ? Math.Round(Hand.GetStreetData(street).InitialPotInBB) : Math.Round(Hand.GetStreetData(street).InitialPot);

            // A pot within 1e-05 of zero gets null text, so nothing is shown.
            return new TextBlock
                {
                    Text = amountInCurrency.IsAlmostZero(1e-05) ? null : Config.IsPotInScopes
                        ? "(" + amountInCurrency + ")"
                        : amountInCurrency.ToString(CultureInfo.InvariantCulture),
                }
                .WithFontOptions(new FontOptions
                {
                    FontSize = Config.PotFontSize,
                    Foreground = Config.PotColor
                });
        }

        /// <summary>
        /// Callers use this only when FilterGroupAbbr is set. With wrapping on, the name is split
        /// at spaces and joined with newlines, so "A B" becomes two lines.
        /// </summary>
        public TextBlock CreateGroupTextBlock(bool isWrapping = false)
        {
            return new TextBlock
            {
                Text = isWrapping ? FilterGroupAbbr.Split(' ').AggregateToStr("\n") : FilterGroupAbbr,
                TextWrapping = isWrapping ? TextWrapping.Wrap : TextWrapping.NoWrap
            }.WithFontOptions(new FontOptions
            {
                FontSize = Config.GroupFontSize,
                Foreground = Config.GroupColor
            });
        }

        /// <summary>
        /// Adds this street's actions to parentPanel in one of three layouts and returns the panel
        /// created for them.
        /// </summary>
        public FrameworkElement CreateActionsOnStreet(Streets street, StackPanel parentPanel)
        {
            StreetData streetData = hand.GetStreetData(street);
            // Preflop drops Post actions, so blinds and antes posted are not listed as actions.
            var actionsOnStreet = street == Streets.Preflop ? 
                streetData.Actions.Where(x => x.Type != ActionTypes.Post).ToList() :
                streetData.Actions;

            // Makes sure the effective stack is shown at most once per street: on the focus
            // player's first action there.
            bool isEffStacksizeShowed = false;
            // Layout: all actions in one horizontal row, the first indented by 15 and the rest by
            // 4.
            if (Config.IsAllActionInOneRow)
            {
                var rootPanel = new StackPanel() {Orientation = Orientation.Horizontal}.AlignLeftCenter();
                
                parentPanel.Children.Add(rootPanel);

                for (int i = 0; i < actionsOnStreet.Count; i++)
                {
                    var action = actionsOnStreet[i];
                    
                    bool showEffStacksize = Config.ShowEffStacksize && action.Nickname == playerInFocus && !isEffStacksizeShowed && ShowEffStacksize(action, i, actionsOnStreet, street);

                    isEffStacksizeShowed = isEffStacksizeShowed || showEffStacksize;

                    rootPanel.Children.Add(CreateActionTextBlock(action, showEffStacksize)
                        .WithMargin(i == 0 ? 15 : 4, 0, 0, 0));
                }

                return rootPanel;
            }

            // Layout: one action per line in a vertical panel.
            if (Config.IsEveryActionInOneRow)
            {
                var rootPanel = new StackPanel().WithMargin(15, 0, 0, 0).AlignLeftCenter();
                
                parentPanel.Children.Add(rootPanel);
                
                for (int i = 0; i < actionsOnStreet.Count; i++)
                {
                    var action = actionsOnStreet[i];
                    
                    bool showEffStacksize = Config.ShowEffStacksize && action.Nickname == playerInFocus && !isEffStacksizeShowed && ShowEffStacksize(action, i, actionsOnStreet, street);

                    isEffStacksizeShowed = isEffStacksizeShowed || showEffStacksize;

                    rootPanel.Children.Add(CreateActionTextBlock(action, showEffStacksize));

                }

                return rootPanel;
            }

            // Default layout: a new row starts each time a player acts again, so each row is
            // roughly one orbit.
            List<string> playersNames = new List<string>();
            StackPanel parentActionPanel = new StackPanel().WithMargin(15, 0, 0, 0).AlignLeftCenter();

            parentPanel.Children.Add(parentActionPanel);

            StackPanel rootPanel1 = new StackPanel {Orientation = Orientation.Horizontal};

            parentActionPanel.Children.Add(rootPanel1);

            for (int i = 0; i < actionsOnStreet.Count; i++)
            {
                var action = actionsOnStreet[i];
                
                // Example: A raises, B calls, C re-raises, A calls. A, B and C fill the first row;
                // A's second action finds A already listed, clears the list and begins a new row.
                if (playersNames.Contains(action.Nickname))
                {
                    playersNames.Clear();

                    rootPanel1 = new StackPanel {Orientation = Orientation.Horizontal};
                    parentActionPanel.Children.Add(rootPanel1);
                }

                playersNames.Add(action.Nickname);

                bool showEffStacksize = Config.ShowEffStacksize && action.Nickname == playerInFocus && !isEffStacksizeShowed && ShowEffStacksize(action, i, actionsOnStreet, street);

                isEffStacksizeShowed = isEffStacksizeShowed || showEffStacksize;

                // The first action in each row gets no left margin and the others get 4.
                rootPanel1.Children.Add(CreateActionTextBlock(action, showEffStacksize)
                    .WithMargin(rootPanel1.Children.Count == 0 ? 0 : 4, 0, 0, 0)
                    .AlignLeftCenter());

            }

            return parentActionPanel;
        }

        /// <summary>
        /// Date text comes from GetDaysString on the hand's play date, in the info font and colour.
        /// </summary>
        public TextBlock CreateDateTextBlock()
        {
            return new TextBlock
            {
                Text = Hand.DatePlayed.GetDaysString(),
            }.WithFontOptions(new FontOptions
            {
                FontSize = Config.InfoFontSize,
                Foreground = Config.InfoColor
            });
        }

        /// <summary>
        /// Builds the stakes text: tournament big blind with optional ante, or game type plus
        /// stakes with straddle, cap and ante marks for cash games.
        /// </summary>
        public FrameworkElement CreateBlindsView()
        {
            string blindsTextString;

            if (Hand.IsTourney)
            {
                // Tournament blinds of 1 or less are printed as is; larger ones are cut to an int
                // before GetFormatted.
                if (Hand.BBAmount <= 1)
                    blindsTextString = Hand.BBAmount.ToString(CultureInfo.InvariantCulture);
                else
                    blindsTextString = BigNumberHelper.GetFormatted((int)Hand.BBAmount);

                 // The ante is appended when ShowAnte is set and it is positive: two decimals
                 // below 10, whole number above.
                 blindsTextString = blindsTextString + (Config.ShowAnte && Hand.Ante > 0 ? " " + (Hand.Ante < 10 ? Math.Round(Hand.Ante, 2) : Math.Round(Hand.Ante)) : null);
            }
            else
            {
                string tableType = null;
                // Limit is checked first, so a limit Omaha hand gets "lim"; any other Omaha hand
                // gets "omaha PL" before IsPotLimit is looked at.
                if (Hand.IsLimit)
                {
                    tableType = "lim";
                }
                else if (Hand.IsOmaha)
                {
                    tableType = "omaha PL";
                }
                else if (Hand.IsPotLimit)
                {
                    tableType = "pl";
                }
                else
                {
                    tableType = "nl";
                }

                blindsTextString = tableType;
                // Limit shows big and double big blind, whole numbers through GetFormatted when
                // the big blind is integral, else to two decimals, so a big blind of 2 gives
                // "lim2/4". Other games show GetFormatted of the big blind times 100 cut to an
                // int, so 0.25 gives GetFormatted(25) after "nl", plus " S" with a straddle.
                blindsTextString += Hand.IsLimit
                    ? Hand.BBAmount.IsAlmostEqual(Hand.BBAmount.Rounded(0), 1e-06)
                        ? $"{BigNumberHelper.GetFormatted((int)Hand.BBAmount)}/{BigNumberHelper.GetFormatted((int)Hand.BBAmount * 2)}"
                        : $"{Hand.BBAmount.Rounded(2)}/{Hand.BBAmount.Rounded(2) * 2}"
                    : BigNumberHelper.GetFormatted((int)(Hand.BBAmount * 100)) + (Hand.HasStraddle ? " S" : null);
                if (Hand.IsCap)
                {
                    blindsTextString += "C";
                }

                if (Config.ShowAnte && Hand.Ante > 0)
                {
                    blindsTextString += " " + (Hand.Ante < 10 ? Math.Round(Hand.Ante, 2) : Math.Round(Hand.Ante));
                }
            }

            return new TextBlock
            {
                Text = blindsTextString,
                TextWrapping = TextWrapping.Wrap,
            }.WithFontOptions(new FontOptions
            {
                FontSize = Config.InfoFontSize,
                Foreground = Config.InfoColor
            });
        }
        /// <summary>
        /// Adds a 1-pixel line at the top of the view in the shared SeparatorBrush.
        /// </summary>
        public void ShowSeparator()
        {
            this.AddChild(new Separator
            {
                Background = SeparatorBrush,
                VerticalAlignment = VerticalAlignment.Top,
                Height = 1
            }, 0, 0, 0, 20, 20);
        }

        /// <summary>
        /// Fills and shows the note button that UpdateView created, so it must be called after
        /// construction; a null or empty group list leaves it hidden.
        /// </summary>
        public void ShowQuickNoteMenu(IEnumerable<NoteGroup> noteGroups, PlayerAliasKey player)
        {
            if (noteGroups != null && noteGroups.Any())
            {
                var quickNoteMenu = new QuickNoteMenu(noteGroups, player, Hand)
                {
                    RootHeader = new TextBlock
                    {
                        FontSize = 12,
                        Foreground = Brushes.White,
                        Text = "N"
                    },
                    Style = (Style) Application.Current.FindResource("QuickNoteMenuStyle")
                }.AlignToCenter();

                noteMenuContentControlButton.Content = quickNoteMenu;
                noteMenuContentControlButton.Visibility = Visibility.Visible;
            }
        }

        public void OpenHandPlot()
        {
        }

        /// <summary>
        /// Builds the context menu in the order mark, unmark, hand details, hand history, copy hand
        /// history; the commands capture the given hand.
        /// </summary>
        private void BuildMenu(ZenreVex.ParseAndProcess.Hand hand)
        {
            this.ContextMenu = new ContextMenu();

            var handHistoryItem = new MenuItem
            {
                Header = Properties.Poker.HandHistory,
                Command = new RelayCommand(() =>
                {
                    // Both history items do nothing when the hand has no HH; this one shows the
                    // history and also copies the text to the clipboard.
                    if (hand.HH != null)
                    {
                        try
                        {
                            Workflow.GetOrThrow<IShowHandHistoryService>().ShowHandHistory(hand.HHString, false);
                            ClipboardHelper.Copy(hand.HHString);
                        }
                        catch (Exception exception)
                        {
                            LogSessions.Main.LogExceptionUnique("in BuildMenu.CopyHh", exception);
                        }
                    }
                })
            };

            var copyHandHistoryItem = new MenuItem
            {
                Header = Properties.Poker.CopyHandHistory,
                Command = new RelayCommand(() => {
                    if (hand.HH != null)
                    {
                        ClipboardHelper.Copy(hand.HHString);
                    }
                })
            };

            var markItem = new MenuItem
            {
                Header = Properties.MainWindow.MarkHand,
                Command = new RelayCommand(() =>
                    {
                        _markedHandsProvider.Mark(hand);
                        OnIsMarkedChanged(true);
                    },
                    () => !_markedHandsProvider.IsHandMarked(hand)
                )
            };
            CollapseOnDisabled.SetEnable(markItem, true);

            var unmarkItem = new MenuItem
            {
                Header = Properties.MainWindow.UnmarkHand,
                Command = new RelayCommand(() =>
                    {
                        _markedHandsProvider.Unmark(hand);
                        OnIsMarkedChanged(false);
                    },
                    () => _markedHandsProvider.IsHandMarked(hand)
                )
            };
            CollapseOnDisabled.SetEnable(unmarkItem, true);

            var handDetailsItem = new MenuItem
            {
                Header = Properties.Common.HandDetails,
                Command = new RelayCommand(() => HandPlotService.OpenFromHandViewProps(props))
            };

            this.ContextMenu.Items.Add(markItem);
            this.ContextMenu.Items.Add(unmarkItem);
            this.ContextMenu.Items.Add(handDetailsItem);
            this.ContextMenu.Items.Add(handHistoryItem);
            this.ContextMenu.Items.Add(copyHandHistoryItem);
        }

        /// <summary>
        /// Returns true for every input, so the other checks in CreateActionsOnStreet alone decide
        /// where the stack appears.
        /// </summary>
        private bool ShowEffStacksize(ActionInHand action, int actionIndex, List<ActionInHand> actionsOnStreet, Streets street)
        {
            return true;
        }

        private void ShowPlotButton()
        {
            var handPlotButton = new ImageIcon
            {
                Style = Application.Current?.FindResource("BorderedTransparentButton") as Style,
                Padding = new Thickness(4),
                Content = new Rectangle()
                {
                    Width = 16,
                    Height = 16,
                    Fill = "#80FFFFFF".ToBrush(),
                    OpacityMask = new ImageBrush
                    {
                        ImageSource = new BitmapImage(new Uri("pack://application:,,,/ZenreVex;component/Resources/Icons/AltaNor/HandView/handPlot.png"))
                    },
                    RenderTransform = new RotateTransform(180,8,8)
                }
            }.AlignToCenter().WithMargin(6,0, 17, 0);
            
            handPlotButton.Click += (s, e) => HandPlotService.OpenFromHandViewProps(props);
            cardsRootPanel.Children.Add(handPlotButton);
        }
    }
}
