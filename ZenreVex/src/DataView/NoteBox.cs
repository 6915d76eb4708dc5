/*
 * A rich text box for notes that can hold hand views as inline elements alongside typed text. When
 * the data context becomes a NoteTabData with a HandFlowDocument, SetDocument swaps in that
 * document and recomputes IsEmpty. Dropping a Hand, or calling InsertHand, places a HandView near
 * a text position. Once each view loads, AdjustMinWidthToHandViews widens the box and its document
 * pages to fit it. Key releases re-check emptiness, a change of IsEmpty raises IsEmptyChanged, and
 * clicks, key releases and drops set IsDirty.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    public class NoteBox : RichTextBox
    {
        /// <summary>
        ///     Notify that textbox is empty now.
        /// </summary>
        public static readonly DependencyProperty IsEmptyProperty = DependencyProperty.Register("IsEmpty",
            typeof(bool), typeof(NoteBox), new PropertyMetadata(true, OnIsEmptyChanged));

        /// <summary>
        ///     Player alias for doing colorization on noteboxes.
        /// </summary>
        public static readonly DependencyProperty PlayerInFocusProperty =
            DependencyProperty.Register("PlayerInFocus", typeof(PlayerAliasKey), typeof(NoteBox),
                new PropertyMetadata(new PlayerAliasKey()));

        /// <summary>
        ///     Notify that this notebox had changed some time.
        /// </summary>
        public bool IsDirty;

        /// <summary>
        /// Backing delegate for IsEmptyChanged; the event accessors replace it with
        /// compare-exchange loops, and RaiseIsEmptyChanged invokes it.
        /// </summary>
        private Action<NoteBox> _isEmptyChanged;


        public NoteBox()
        {
            // Other data contexts, or one without a HandFlowDocument, leave the current document
            // in place.
            DataContextChanged += (a, c) =>
            {
                if ((c.NewValue as NoteTabData)?.HandFlowDocument != null)
                    SetDocument(((NoteTabData) c.NewValue).HandFlowDocument);
            };
            AllowDrop = true;
            // Passing true registers these handlers for events already marked handled, so they
            // still run when built-in text editing has handled the event.
            AddHandler(DragOverEvent, new DragEventHandler(OnDragOver), true);
            AddHandler(DropEvent, new DragEventHandler(OnDrop), true);
            AddHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler(Notebox_OnClick), true);
            KeyUp += Notebox_OnKeyUp;
        }

        public bool IsEmpty
        {
            get { return (bool) GetValue(IsEmptyProperty); }
            set { SetValue(IsEmptyProperty, value); }
        }

        public PlayerAliasKey PlayerInFocus
        {
            get { return (PlayerAliasKey) GetValue(PlayerInFocusProperty); }
            set { SetValue(PlayerInFocusProperty, value); }
        }

        public event Action<NoteBox> IsEmptyChanged
        {
            add
            {
                // Combines onto a snapshot and publishes only if the field still holds that
                // snapshot; otherwise it retries with the newer value, so concurrent subscriptions
                // are not lost.
                Action<NoteBox> value2;
                Action<NoteBox> action = _isEmptyChanged;
                do
                {
                    value2 = action;
                    Action<NoteBox> value3 = (Action<NoteBox>) Delegate.Combine(value2, value);
                    action = Interlocked.CompareExchange(ref _isEmptyChanged, value3, value2);
                } while (action != value2);
            }
            remove
            {
                // Same retry loop as add, removing instead of combining.
                Action<NoteBox> value2;
                Action<NoteBox> action = _isEmptyChanged;
                do
                {
                    value2 = action;
                    Action<NoteBox> value3 = (Action<NoteBox>)
                        Delegate.Remove(value2, value);
                    action = Interlocked.CompareExchange(ref _isEmptyChanged, value3, value2);
                } while (action != value2);
            }
        }

        /// <summary>
        /// Returns the first Paragraph among the blocks, which need not be the first block; if none
        /// exists one is appended, so callers always get a paragraph to add inlines to.
        /// </summary>
        public Paragraph RootPar
        {
            get
            {
                Paragraph para = Document.Blocks.OfType<Paragraph>().FirstOrDefault();
                if (para == null)
                {
                    para = new Paragraph();
                    Document.Blocks.Add(para);
                }
                return para;
            }
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            // Drops that carry no Hand leave the note unchanged and not dirty.
            Hand d = e.GetDragData<Hand>();
            if (d != null)
            {
                // Find the nearest insertion position.
                TextPointer tempPointer =
                    GetPositionFromPoint(e.GetPosition(this), true).
                        GetNextInsertionPosition(LogicalDirection.Forward);

                // At the end of the content the next insertion position can be null; InsertHand
                // then appends to RootPar.
                InsertHand(d, tempPointer);
                IsDirty = true;
            }
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            // Every drag is offered all effects, so drops are accepted regardless of the data
            // carried.
            e.Effects = DragDropEffects.All;
            e.Handled = true;
        }

        /// <summary>
        ///     Inserts hand into note.
        /// </summary>
        public void InsertHand(Hand hand, TextPointer pointer)
        {
            // The nickname is null when no player in the hand matches PlayerInFocus.
            var hv = new HandView(hand, hand.FindPlayer(PlayerInFocus)?.Nickname);

            // In the fallback branches this empty run sits before a line break and the view,
            // giving the caret a place to land above the hand.
            var run = new Run();

            // If the pointer is inside an inline of a paragraph, the view goes right after that
            // inline and the caret stays put. With no pointer or paragraph it is appended to
            // RootPar. Otherwise it is appended to the end of the pointer's paragraph.
            if (pointer != null && pointer.Paragraph != null && pointer.Parent is Inline)
            {
                pointer.Paragraph.Inlines.InsertAfter(pointer.Parent as Inline, new InlineUIContainer(hv));
            }
            else if (pointer == null || pointer.Paragraph == null)
            {
                RootPar.Inlines.Add((run));
                RootPar.Inlines.Add((new LineBreak()));
                RootPar.Inlines.Add(new InlineUIContainer(hv));
                Focus();
                CaretPosition = run.ContentStart;
            }
            else
            {
                pointer.Paragraph.Inlines.Add(run);
                pointer.Paragraph.Inlines.Add((new LineBreak()));
                // Add(UIElement) wraps the view in an InlineUIContainer, as the other branches do
                // explicitly.
                pointer.Paragraph.Inlines.Add((hv));
                Focus();
                CaretPosition = run.ContentStart;
            }

            // Width is adjusted only after the view has loaded; the handler unsubscribes itself,
            // so it runs once per view.
            hv.Loaded += OnHandViewLoaded;

            hv.MouseEnter += (a, e) => { };

            // If the note was empty, this change raises IsEmptyChanged.
            IsEmpty = false;
        }

        private void OnHandViewLoaded(object sender, RoutedEventArgs e)
        {
            ((HandView) sender).Loaded -= OnHandViewLoaded;
            AdjustMinWidthToHandViews();
        }

        /// <summary>
        ///     Sets caret after the first block of <see cref="NoteBox.Document" />.
        /// </summary>
        public void SetCaretAfterFirstBlock()
        {
            DispatcherHelper.Invoke(() => Focus(), DispatcherPriority.Input);
            // The caret goes to the end of the first inline, or to the end of an empty paragraph;
            // if the first block is not a Paragraph the caret is left alone.
            Paragraph paragraph = Document.Blocks.FirstBlock as Paragraph;
            if (paragraph != null)
                CaretPosition = paragraph.Inlines.FirstInline == null
                    ? paragraph.ContentEnd
                    : paragraph.Inlines.FirstInline.ContentEnd;
        }

        /// <summary>
        ///     Sets caret before the first block of <see cref="NoteBox.Document" />.
        /// </summary>
        public void SetCaretBeforeFirstBlock()
        {
            // Runs exactly once; the break is an early exit when the first block is not a
            // Paragraph.
            do
            {
                DispatcherHelper.Invoke(() => Focus(), DispatcherPriority.Input);

                Paragraph paragraph = Document.Blocks.FirstBlock as Paragraph;
                if (paragraph == null)
                    break;

                // ElementStart places the caret before the first inline rather than inside it.
                CaretPosition = paragraph.Inlines.FirstInline == null
                    ? paragraph.ContentStart
                    : paragraph.Inlines.FirstInline.ElementStart;
            } while (false);
        }

        private void Notebox_OnClick(object sender, MouseButtonEventArgs e)
        {
            IsDirty = true;
        }

        private void Notebox_OnKeyUp(object sender, KeyEventArgs e)
        {
            // Typing or deleting can change emptiness, so it is recomputed on every key release.
            IsEmpty = Document.IsEmpty();
            IsDirty = true;
        }

        /// <summary>
        ///     Changes minWidth to max hand view width.
        /// </summary>
        public void AdjustMinWidthToHandViews()
        {
            // Only hand views in the first paragraph are measured; views inserted into other
            // paragraphs do not affect the width.
            foreach (
                InlineUIContainer p in RootPar.Inlines.OfType<InlineUIContainer>().Where(x => x.Child is HandView))
            {
                HandView hv = p.Child.Cast<HandView>();
                // An unbounded measure gives the view's natural width. For example, with MinWidth
                // 200 and a view wanting 300, MinWidth becomes 315. MinWidth only grows here.
                hv.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

                MinWidth =
                    Math.Max(MinWidth, hv.DesiredSize.Width + 15);
            }
            Document.MinPageWidth = MinWidth;

            // An automatic (NaN) page width becomes MinWidth; otherwise the page is only widened,
            // never narrowed.
            if (double.IsNaN(Document.PageWidth))
                Document.PageWidth = MinWidth;
            else
                Document.PageWidth = Math.Max(MinWidth, Document.PageWidth);

            // Keeps MaxPageWidth from falling below the new minimum.
            Document.MaxPageWidth = Math.Max(Document.MaxPageWidth, Document.MinPageWidth);
        }

        /// <summary>
        ///     Call <see cref="_isEmptyChanged" /> if it is not null.
        /// </summary>
        public void RaiseIsEmptyChanged()
        {
            if (_isEmptyChanged != null)
                _isEmptyChanged(this);
        }

        private static void OnIsEmptyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Static WPF callback that forwards the change to the NoteBox instance whose value
            // changed.
            if (e.NewValue != e.OldValue)
                (d as NoteBox).RaiseIsEmptyChanged();
        }

        public bool GetIsEmpty()
        {
            // Computes the value from the document without updating the IsEmpty property.
            return Document.IsEmpty();
        }

        /// <summary>
        /// Returns the same document it was given; IsEmpty is updated so subscribers learn the new
        /// state.
        /// </summary>
        public FlowDocument SetDocument(FlowDocument doc)
        {
            Document = doc;

            IsEmpty = doc.IsEmpty();

            return doc;
        }
    }
}
