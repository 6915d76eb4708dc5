/*
 * Binds the editable settings of a diagram cell content in the HUD editor and lets the user
 * drag-resize it inside its parent cell. SetModel copies seven fields from the model into
 * notifying properties, and GetModel writes them back. A drag runs OnDragStarted, then repeated
 * OnDragDelta calls, then OnDragCompleted, all working on ResizingContainerBounds and
 * ContainerMargin. Filter and parent-cell changes push an undo action that captures the old value
 * before the new one is applied. Dropped filters, or cells whose content holds filters, are routed
 * through SetFilter.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Sujan;
using ZenreVex.Model;


namespace ZenreVex.PopupHudEditor
{
   public class PostflopDiagramCellContentViewModel : global::Common.ViewModelBase<PostflopDiagramCellContent>, IDragObserverViewModel, IResizableCellContent, IFilterContainer, IDropReceiver<Filter>, IDropReceiver<StatsTableCellViewModel>
   {
      private readonly UndoRedoManager _undoRedoManager;

      private StatsTableCellViewModel _parentCell;
      private readonly IDragObserver _dragObserver;
      private int _filterId;
      private Thickness _containerMargin;
      private RectViewModel _resizingContainerBounds;
      private RectViewModel _highlightingRectContainer;
      private bool _isVertical;
      private bool _showPercents;
      private bool _showHandsCount;
      private bool _showWeakHandsPercent;
      private bool _indicatorsHasEqualSizes;
      private bool _divideValuesByWtsd;
      private string _filterName;

      public PostflopDiagramCellContentViewModel(PostflopDiagramCellContent model, StatsTableCellViewModel cell, UndoRedoManager undoRedoManager, bool setModel) : base(model, setModel, cell)
      {
         _undoRedoManager = undoRedoManager;
         _parentCell = cell;
         // The observer is given this instance, so its drag callbacks are forwarded from the
         // OnDrag methods below.
         _dragObserver = new CellContentDragObserver(this);
      }

      #region Using by serializator

      public StatsTableCellViewModel ParentCell
      {
         get { return _parentCell; }
         set { _parentCell = value; }
      }

      #endregion

      /// <summary>
      /// Order matters because ShowPercents and ShowHandsCount clear each other. If a model has
      /// both set to true, ShowHandsCount is assigned last and wins, leaving ShowPercents false.
      /// </summary>
      public override void SetModel(PostflopDiagramCellContent model)
      {
         FilterId = model.FilterId;
         IsVertical = model.IsVertical;
         ShowPercents = model.ShowPercents;
         ShowHandsCount = model.ShowHandsCount;
         ShowWeakHandsPercent = model.ShowWeakHandsPercent;
         IndicatorsHasEqualSizes = model.IndicatorsHasEqualSizes;
         DivideValuesByWtsd = model.DivideValuesByWtsd;
      }

      public override PostflopDiagramCellContent GetModel(PostflopDiagramCellContent model)
      {
         model.FilterId = FilterId;
         model.IsVertical = IsVertical;
         model.ShowPercents = ShowPercents;
         model.ShowHandsCount = ShowHandsCount;
         model.ShowWeakHandsPercent = ShowWeakHandsPercent;
         model.IndicatorsHasEqualSizes = IndicatorsHasEqualSizes;
         model.DivideValuesByWtsd = DivideValuesByWtsd;
         return model;
      }

      #region Properties

      public int FilterId
      {
         get { return _filterId; }
         set
         {
            _filterId = value;
            // The name is looked up from the id on every assignment. It becomes null when the
            // lookup returns null.
            FilterName = value.GetEntity<Filter>()?.Name;
            RaisePropertyChanged(nameof(FilterId));
         }
      }

      [CompareIgnore]
      public Thickness ContainerMargin
      {
         get { return _containerMargin; }
         set
         {
            _containerMargin = value;
            RaisePropertyChanged(nameof(ContainerMargin));
         }
      }

      [CompareIgnore]
      public RectViewModel ResizingContainerBounds
      {
         get { return _resizingContainerBounds; }
         set
         {
            _resizingContainerBounds = value;
            RaisePropertyChanged(nameof(ResizingContainerBounds));
         }
      }

      [CompareIgnore]
      public RectViewModel HighlightingRectBounds
      {
         get { return _highlightingRectContainer; }
         set
         {
            _highlightingRectContainer = value;
            RaisePropertyChanged(nameof(HighlightingRectBounds));
         }
      }

      public void SetParentCell(StatsTableCellViewModel cell)
      {
         var buf = ParentCell;
         // The old parent is captured in a local before reassignment, so the undo lambda restores
         // the previous cell rather than the new one.
         _undoRedoManager.Push(x => x.SetParentCell(buf), this, "");
         ParentCell = cell;
      }

      public bool IsVertical
      {
         get { return _isVertical; }
         set
         {
            _isVertical = value;
            RaisePropertyChanged(nameof(IsVertical));
         }
      }

      public bool ShowPercents
      {
         get { return _showPercents; }
         set
         {
            _showPercents = value;
            // Setting this to true forces ShowHandsCount to false. That setter only clears
            // ShowPercents when its own value is true, so the two setters never recurse into each
            // other. Setting false leaves the other flag untouched.
            if (value)
               ShowHandsCount = false;
            RaisePropertyChanged(nameof(ShowPercents));
         }
      }

      public bool ShowHandsCount
      {
         get { return _showHandsCount; }
         set
         {
            _showHandsCount = value;
            // This mirrors ShowPercents: only a true value clears the other flag.
            if (value)
               ShowPercents = false;
            RaisePropertyChanged(nameof(ShowHandsCount));
         }
      }

      public bool ShowWeakHandsPercent
      {
         get { return _showWeakHandsPercent; }
         set
         {
            _showWeakHandsPercent = value;
            RaisePropertyChanged(nameof(ShowWeakHandsPercent));
         }
      }

      public bool IndicatorsHasEqualSizes
      {
         get { return _indicatorsHasEqualSizes; }
         set
         {
            _indicatorsHasEqualSizes = value;
            RaisePropertyChanged(nameof(IndicatorsHasEqualSizes));
         }
      }

      public bool DivideValuesByWtsd
      {
         get { return _divideValuesByWtsd; }
         set
         {
            _divideValuesByWtsd = value;
            RaisePropertyChanged(nameof(DivideValuesByWtsd));
         }
      }

      public string FilterName
      {
         get { return _filterName; }
         set
         {
            _filterName = value;
            RaisePropertyChanged(nameof(FilterName));
         }
      }

      #endregion Properties

      #region Methods

      public void OnDragStarted(double actualWidth, double actualHeight)
      {
         _dragObserver.OnDragStarted();
         ContainerMargin = new Thickness();
         // Resizing starts from a rectangle at the origin with the control's current rendered
         // size. OnDragDelta adjusts that rectangle from there.
         ResizingContainerBounds = new RectViewModel(new Rect(0, 0, actualWidth, actualHeight));
      }

      public void OnDragCompleted()
      {
         // Changes made by the observer and by the property resets are grouped under one undo
         // transaction.
         using (new UndoTransaction(_undoRedoManager, "PostlopDiagram.OnDragCompleted"))
         {
            _dragObserver.OnDragCompleted();
            ContainerMargin = new Thickness();
            HighlightingRectBounds = new RectViewModel(new Rect());
         }
      }

      public void OnDragDelta(double shiftX, double shiftY, HorizontalAlignment thumbHorizontalAlignment, VerticalAlignment thumbVerticalAlightment)
      {
         // A thumb stretched along either axis produces no resize.
         if (thumbHorizontalAlignment == HorizontalAlignment.Stretch || thumbVerticalAlightment == VerticalAlignment.Stretch) return;
         var delta = ResizingHelper.GetShiftDeltaSize(shiftX, shiftY, thumbHorizontalAlignment, thumbVerticalAlightment);
         var minSize = ParentCell.GetMinResizingContainerBounds();
         var maxSize = ParentCell.GetMaxResizingContainerBounds();
         // A negative width or height from a large shrink is floored at zero before the parent's
         // limits are applied.
         Rect newBounds = new Rect(ResizingContainerBounds.X + delta.X, ResizingContainerBounds.Y + delta.Y, Math.Max(0, ResizingContainerBounds.Width + delta.Width), Math.Max(0, ResizingContainerBounds.Height + delta.Height));
         // Each component is clamped on its own between the parent's min and max rectangles. For
         // example, a new X of -5 with a minimum X of 0 becomes 0.
         ResizingContainerBounds = new RectViewModel(new Rect(Math.Min(maxSize.X, Math.Max(minSize.X, newBounds.X)),
            Math.Min(maxSize.Y, Math.Max(minSize.Y, newBounds.Y)),
            Math.Min(maxSize.Width, Math.Max(minSize.Width, newBounds.Width)),
            Math.Min(maxSize.Height, Math.Max(minSize.Height, newBounds.Height))));
         // The right and bottom margins are the space left in the parent after the box. With a
         // parent width of 200, X of 10 and width of 150, the margin is left 10 and right 40.
         ContainerMargin = new Thickness(ResizingContainerBounds.X, ResizingContainerBounds.Y, -ResizingContainerBounds.X - ResizingContainerBounds.Width + ParentCell.ActualWidth,-ResizingContainerBounds.Y - ResizingContainerBounds.Height + ParentCell.ActualHeight);
         _dragObserver.OnDragDelta();
      }

      public void SetFilter(Filter filter)
      {
         var filterIdBuf = FilterId;
         // Only the old id is captured, and undo resolves it back to a filter when it runs. The
         // undo entry is pushed before the new value is set.
         _undoRedoManager.Push(x => x.SetFilter(filterIdBuf.GetEntity<Filter>()), this, "PostflopDiagram.SetFilter");
         FilterId = filter?.Id ?? 0;
         // This reassigns the name from the passed filter, overriding the name the FilterId setter
         // looked up. Both the id and the name end up as 0 and null for a null filter.
         FilterName = filter?.Name;
      }

      public bool OnDragOver(Filter obj)
      {
         // Any filter is accepted. Cell highlights in the parent table are cleared so none stays
         // lit while hovering here.
         ParentCell.ParentTable.UnhighlightAllCells();
         return true;
      }

      public void Receive(Filter filter)
      {
         SetFilter(filter);
      }

      public bool OnDragOver(StatsTableCellViewModel cell)
      {
         ParentCell.ParentTable.UnhighlightAllCells();
         // A dragged cell is accepted only when its content implements
         // IMultiEntityContainer<Filter>.
         return cell.Content is IMultiEntityContainer<Filter>;
      }

      public void Receive(StatsTableCellViewModel cell)
      {
         // The dragged cell's filter id is resolved and passed through SetFilter, so the drop can
         // be undone.
         SetFilter(cell.GetFilterId().GetEntity<Filter>());
      }

      #endregion Methods
   }
}
