/*
 * View model for one item on a stat page: it holds the item's bounds, display options, border and
 * a content view model, and converts them to and from a StatPageItem model. SetModel, which the
 * base constructor runs, builds the child view models, and GetModel writes them back. Resize and
 * move drags flow through OnDragStarted, then repeated OnDragDelta calls, then OnDragCompleted.
 * OnDragDelta turns each thumb movement into a DeltaSize, and Shift applies it while pushing undo
 * operations into one transaction. The class also computes positions relative to the root by
 * walking the Parent chain, clips its visible area against enclosing items, and mass-clones itself
 * along with its content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public class StatPageItemViewModel : ViewModelBase<StatPageItem>, IHasDisplayOptionsViewModel, ISelectable<StatPageItemViewModel>, ISelectable, IParent, IDragObserverViewModel, IMassCloneable, IHasIsDisplayOptionsHidden
	{
        public readonly UndoRedoManager UndoRedoManager;

        public event Action<StatPageItemViewModel> Selected;

        public event Action<StatPageItemViewModel> Unselected;

        private Guid idInPage;

        /// <summary>
        /// Created anew by every OnDragStarted; OnDragDelta and OnDragCompleted use it without a
        /// null check, so they must follow a drag start.
        /// </summary>
        public IDragObserver DragObserver;

        /// <summary>
        /// A plain move is applied only when the new X and Y are strictly greater than these; with
        /// the default 0, an item at X=5 dragged by -5 reaches 0 and the move is rejected.
        /// </summary>
        public double MinXPosition;
        public double MinYPosition;

        /// <summary>
        /// Lower size bound checked by the edge-resize branches of OnDragDelta and enforced by the
        /// clamp at the end of Shift.
        /// </summary>
        private double minWidth;

        public double MinWidth
        {
            get { return minWidth; }
            set
            {
                minWidth = value;
                RaisePropertyChanged("MinWidth");
            }
        }

        private double minHeight;

        public double MinHeight
        {
            get { return minHeight; }
            set
            {
                minHeight = value;
                RaisePropertyChanged("MinHeight");
            }
        }

        private RectViewModel bounds;

        public RectViewModel Bounds
        {
            get { return bounds; }
            set
            {
                bounds = value;
                RaisePropertyChanged("Bounds");
            }
        }

        private DisplayOptionsViewModel displayOptions;

        public DisplayOptionsViewModel DisplayOptions
        {
            get { return displayOptions; }
            set
            {
                displayOptions = value;
                RaisePropertyChanged("DisplayOptions");
            }
        }

        private bool isDisplayOptionsHidden;

        public bool IsDisplayOptionsHidden
        {
            get { return isDisplayOptionsHidden; }
            set
            {
                isDisplayOptionsHidden = value;
                RaisePropertyChanged("IsDisplayOptionsHidden");
            }
        }

        private ViewModelBase content;

        public ViewModelBase Content
        {
            get { return content; }
            // Assigning a content makes this item its Parent, so FindParent calls made from inside
            // the content reach this item; null is stored without touching any parent.
            set
            {
                content = value;
                if (value != null)
                {
                    value.Parent = this;
                }
                RaisePropertyChanged("Content");
            }
        }

        private bool isSelected;

        public bool IsSelected
        {
            get { return isSelected; }
            // Selected and Unselected fire only on a real change, but the property-changed
            // notification is raised on every set; selecting also reports the content to the
            // nearest EditorViewModel ancestor, if there is one.
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    if (value)
                    {
                        Selected?.Invoke(this);

                        this.FindParent<EditorViewModel>()?.OnItemInWorkingAreaSelected(Content);
                    }
                    else
                    {
                        Unselected?.Invoke(this);
                    }
                }
                RaisePropertyChanged("IsSelected");
            }
        }

        private bool isEdgeResizingAllowed;

        public bool IsEdgeResizingAllowed
        {
            get { return isEdgeResizingAllowed; }
            set
            {
                isEdgeResizingAllowed = value;
                RaisePropertyChanged("IsEdgeResizingAllowed");
            }
        }

        private bool isDisplayOptionsMarkerShown;

        public bool IsDisplayOptionsMarkerShown
        {
            get { return isDisplayOptionsMarkerShown; }
            set
            {
                isDisplayOptionsMarkerShown = value;
                RaisePropertyChanged(nameof(IsDisplayOptionsMarkerShown));
            }
        }

        private BorderOptionsViewModel border;

        public BorderOptionsViewModel Border
        {
            get { return border; }
            set
            {
                border = value;
                RaisePropertyChanged("Border");
            }
        }

        public ICommand CopyPageItemCommand { get; set; }

        protected Rect PreviewDragBounds;

        /// <summary>
        /// True when the width or height was NaN at drag start; OnDragCompleted then puts both back
        /// to NaN, even if only one of them was NaN.
        /// </summary>
        protected bool IsBoundsNan;

        /// <summary>
        /// Puts a one-element list holding this item into the shared Buffer.
        /// </summary>
        private void OnSerializing()
        {
            ZenreVex.Common.Buffer.SetData(new List<StatPageItemViewModel> { this });
        }

        /// <summary>
        /// Opened in OnDragStarted and ended in OnDragCompleted, so all operations that Shift
        /// pushes during one drag fall into a single transaction.
        /// </summary>
        private UndoTransaction tranzaction;

        private void DisplayOptions_Changed()
        {
            // Runs on every DisplayOptions change and shows the marker whenever the options differ
            // from the defaults.
            IsDisplayOptionsMarkerShown = !DisplayOptions.GetModel().IsDefault();
        }

        public override void SetModel(StatPageItem model)
        {
            // Bounds are rounded on the way in. Null display options or border are replaced with
            // defaults, so both view models always exist, and the marker is shown only for
            // non-null, non-default options.
            IdInPage = model.IdInPage;
            Bounds = new RectViewModel(model.Bounds.Rounded());

            DisplayOptions = new DisplayOptionsViewModel(model.DisplayOptions ?? new DisplayOptions());
            IsDisplayOptionsMarkerShown = model.DisplayOptions != null && !model.DisplayOptions.IsDefault();
            DisplayOptions.Changed += DisplayOptions_Changed;

            Border = new BorderOptionsViewModel(model.Border ?? new Border());

            IsDisplayOptionsHidden = model.IsDisplayOptionsHidden;
        }

        public override StatPageItem GetModel(StatPageItem model)
        {
            // Content must be set here, and its model must be a ProtoObject for the cast to
            // succeed.
            StatPageItem result = this.SetModelProperites(model);
            result.Content = (ProtoObject) Content.GetModelBase();
            
            return result;
        }

        /// <summary>
        /// Shared by GetModel and MassClone. Default display options are stored as null, mirroring
        /// SetModel, which turns null into defaults, so a round trip keeps the model's null.
        /// IdInPage is not written.
        /// </summary>
        private StatPageItem SetModelProperites(StatPageItem model)
        {
            model.Bounds = this.Bounds.GetModel().Rounded();

            model.DisplayOptions = this.DisplayOptions.GetModel();

            if (model.DisplayOptions.IsDefault())
            {
                model.DisplayOptions = null;
            }

            model.Border = this.Border.GetModel();

            return model;
        }

        public StatPageItemViewModel(
            StatPageItem model,
            ViewModelBase content,
            UndoRedoManager undoRedoManager,
            object parent)
            : base(model)
        {
            // The base constructor has already called SetModel, so Bounds and DisplayOptions exist
            // here. UndoRedoManager is assigned last, which means nothing run by SetModel can use
            // it.
            Content = content;
			// SetModel has already run (in the base constructor) and set the model's border.
			Border = Border ?? new BorderOptionsViewModel(new Border());
            Parent = parent;

            UndoRedoManager = undoRedoManager;
        }

        public Guid IdInPage
        {
            get { return idInPage; }
            set { idInPage = value; }
        }

        public void Select()
        {
            IsSelected = true;
        }

        /// <summary>
        /// A NaN width or height means the item has no fixed size. The rendered actualWidth and
        /// actualHeight are used for the duration of the drag, so the arithmetic in OnDragDelta and
        /// Shift works on finite numbers.
        /// </summary>
        public virtual void OnDragStarted(double actualWidth, double actualHeight)
        {
            DragObserver = new StatPageItemDragObserver(this);
            DragObserver.OnDragStarted();

            PreviewDragBounds = Bounds.GetModel();
            IsBoundsNan = false;
            if (double.IsNaN(Bounds.Width) || double.IsNaN(Bounds.Height))
            {
                IsBoundsNan = true;
                Bounds.Width = actualWidth;
                Bounds.Height = actualHeight;
            }

            tranzaction = new UndoTransaction("");
            UndoRedoManager.StartTransaction(tranzaction);
        }

        public virtual void OnDragCompleted()
        {
            DragObserver.OnDragCompleted();

            if (IsBoundsNan)
            {
                Bounds.Width = double.NaN;
                Bounds.Height = double.NaN;
            }

            UndoRedoManager.EndTransaction(tranzaction);
        }

        /// <summary>
        /// DeltaSize is read by Shift as (X, Y, Width, Height) changes. Moving a left or top edge
        /// shifts the position and shrinks the size by the same amount, which keeps the opposite
        /// edge fixed: X=10, Width=100, shiftX=5 gives X=15, Width=95, and the right edge stays at
        /// 110.
        /// </summary>
        public void OnDragDelta(double shiftX, double shiftY, HorizontalAlignment thumbHorizontalAlignment, VerticalAlignment thumbVerticalAlightment)
        {
            DeltaSize delta = null;

            // The four edge thumbs are rejected when the result would go below MinWidth or
            // MinHeight. The corner thumbs have no such check and rely on the clamp in Shift.
            if (thumbHorizontalAlignment == HorizontalAlignment.Left
                && thumbVerticalAlightment == VerticalAlignment.Center)
            {
                // Width resize
                if (Bounds.Width - shiftX >= MinWidth)
                {
                    delta = new DeltaSize(shiftX, 0, -shiftX, 0);
                }
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Center
                && thumbVerticalAlightment == VerticalAlignment.Top)
            {
                // Height resize
                if (Bounds.Height - shiftY >= MinHeight)
                {
                    delta = new DeltaSize(0, shiftY, 0, -shiftY);
                }
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Right
                && thumbVerticalAlightment == VerticalAlignment.Center)
            {
                // Width resize
                if (Bounds.Width + shiftX >= MinWidth)
                {
                    delta = new DeltaSize(0, 0, shiftX, 0);
                }
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Center
                && thumbVerticalAlightment == VerticalAlignment.Bottom)
            {
                // Height resize
                if (Bounds.Height + shiftY >= MinHeight)
                {
                    delta = new DeltaSize(0, 0, 0, shiftY);
                }
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Left
                && thumbVerticalAlightment == VerticalAlignment.Top)
            {
                delta = new DeltaSize(shiftX, shiftY, -shiftX, -shiftY);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Left
                && thumbVerticalAlightment == VerticalAlignment.Bottom)
            {
                delta = new DeltaSize(shiftX, 0, -shiftX, shiftY);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Right
                && thumbVerticalAlightment == VerticalAlignment.Top)
            {
                delta = new DeltaSize(0, shiftY, shiftX, -shiftY);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Right
                && thumbVerticalAlightment == VerticalAlignment.Bottom)
            {
                // Simultaneously Width and height resize
                delta = new DeltaSize(0, 0, shiftX, shiftY);
            }
            else
            {
                // Drag the borders
                double newBoundsX = Bounds.X + shiftX;
                double newBoundsY = Bounds.Y + shiftY;
                // The comparison is strict, so a move that lands exactly on MinXPosition or
                // MinYPosition is dropped as a whole, along both axes.
                if (newBoundsX > MinXPosition && newBoundsY > MinYPosition)
                {
                    delta = new DeltaSize(shiftX, shiftY, 0, 0);
                }
            }

            // A movement that fits no rule leaves delta null and does nothing; the observer hears
            // only about applied shifts.
            if (delta != null && CanShift(delta))
            {
                Shift(delta);
                DragObserver.OnDragDelta();
            }
        }

        /// <summary>
        /// Hook for derived classes to veto a delta; this class accepts every delta.
        /// </summary>
        public virtual bool CanShift(DeltaSize delta)
        {
            return true;
        }

        /// <summary>
        /// The position moves first, then an undo operation is recorded that captures the size as
        /// it was before this step, and only then does the size change. Undoing applies the inverse
        /// delta through Shift itself.
        /// </summary>
        public virtual void Shift(DeltaSize delta)
        {
            Bounds.X += delta.X;
            Bounds.Y += delta.Y;

            // History save
            DeltaSize deltaBuffer = delta;
            double curWidth = Bounds.Width;
            double curheight = Bounds.Height;

            UndoRedoManager.Push(new UndoRedoOperation<StatPageItemViewModel>(x =>
            {
                // If the item was put back to NaN size after the drag, the undo temporarily sets
                // the size captured above so the inverse Shift computes with finite values. It
                // then restores NaN, so the item returns to its earlier position and keeps its
                // unfixed size.
                var needToSetBoundsWidthDeviation = false;
                var needToSetBoundsHeightDeviation = false;
                if (double.IsNaN(x.Bounds.Width))
                {
                    x.Bounds.Width = curWidth;
                    needToSetBoundsWidthDeviation = true;
                }
                if (double.IsNaN(x.Bounds.Height))
                {
                    x.Bounds.Height = curheight;
                    needToSetBoundsHeightDeviation = true;
                }

                Shift(deltaBuffer.GetMultiplied(-1));

                if (needToSetBoundsWidthDeviation)
                {
                    x.Bounds.Width = double.NaN;
                }
                if (needToSetBoundsHeightDeviation)
                {
                    x.Bounds.Height = double.NaN;
                }
            }), this, "");

            // Width and height are clamped to the minimums and rounded: Width=100 with delta -70
            // and MinWidth=50 ends at 50. X and Y are rounded but not clamped, so a corner drag
            // past the minimum still moves the position.
            Bounds.Width += delta.Width;
            Bounds.Height += delta.Height;
            Bounds.Width = Math.Max(Bounds.Width, MinWidth).RoundDeviation();
            Bounds.Height = Math.Max(Bounds.Height, MinHeight).RoundDeviation();
            Bounds.X = Bounds.X.RoundDeviation();
            Bounds.Y = Bounds.Y.RoundDeviation();
        }

        /// <summary>
        /// The value from Bounds.GetModel(bounds) is captured before the new bounds are applied. It
        /// is what the undo operation passes back into SetBounds.
        /// </summary>
        public void SetBounds(Rect bounds)
        {
            Rect boundsBuf = Bounds.GetModel(bounds);

            UndoRedoManager.Push(new UndoRedoOperation<StatPageItemViewModel>(x =>
            {
                x.SetBounds(boundsBuf);
            }), this, nameof(SetBounds));

            Bounds.SetModel(bounds);
        }

        /// <summary>
        /// Yields exactly one child, the Content, even when it is null.
        /// </summary>
        public IEnumerable<object> GetChildren()
        {
            yield return Content;
        }

        /// <summary>
        /// Popup content reports its own non-working-area thickness; any other content gets a
        /// uniform gap of 2, the same 2 that GetBoundsRelativeToRoot adds per enclosing item.
        /// </summary>
        public Thickness GetGapBetweenContent()
        {
            if (Content is PopupViewModel popupContent)
            {
                return popupContent.GetNonWorkingAreaThickness();
            }

            return new Thickness(2);
        }

        /// <summary>
        /// Walks up through IHasParent links and adds each ancestor's offset. An enclosing item
        /// adds its X and Y plus 2, and a popup adds its left and top non-working thickness.
        /// Example: an item at (10,20) inside an item at (100,50) gives (112,72). Other parent
        /// types add nothing, and the walk stops at the first parent that is not IHasParent.
        /// </summary>
        public Rect GetBoundsRelativeToRoot()
        {
            Rect bounds = Bounds.GetModel();
            object parent = Parent;

            while (parent != null)
            {
                if (parent is StatPageItemViewModel pageItemParent)
                {
                    RectViewModel parentBounds = pageItemParent.Bounds;
                    bounds = bounds.Shift(parentBounds.X + 2, parentBounds.Y + 2);
                }
                else if (parent is PopupViewModel popupParent)
                {
                    Thickness popupParentThickness = popupParent.GetNonWorkingAreaThickness();
                    bounds = bounds.Shift(popupParentThickness.Left, popupParentThickness.Top);
                }

                parent = parent is IHasParent hasParent ? hasParent.Parent : null;
            }

            return bounds;
        }

        /// <summary>
        /// Combines the root-relative position with the clipped size, and returns an empty Rect
        /// when nothing is visible.
        /// </summary>
        public Rect GetVisibleBoundsRelativeToRoot()
        {
            Rect relativeToRoot = GetBoundsRelativeToRoot();
            Rect visible = GetVisibleBounds();
            if (visible == new Rect())
            {
                return new Rect();
            }
            return new Rect(relativeToRoot.X, relativeToRoot.Y, visible.Width, visible.Height);
        }

        /// <summary>
        /// Recurses through the nearest enclosing items, and only the right and bottom sides are
        /// clipped. For example, a parent whose visible width is 100 and a child at X=80 with
        /// Width=50 give a visible width of 20. A top-level item returns its full bounds, and a
        /// zero or negative width or height yields an empty Rect.
        /// </summary>
        public Rect GetVisibleBounds()
        {
            StatPageItemViewModel parent = this.FindParent<StatPageItemViewModel>();
            if (parent == null)
            {
                return Bounds.GetModel();
            }
            Rect parentBounds = parent.GetVisibleBounds();

            double width = Math.Min(Bounds.Width, parentBounds.Width - Bounds.X);
            double height = Math.Min(Bounds.Height, parentBounds.Height - Bounds.Y);

            if (width > 0 && height > 0)
            {
                return new Rect(Bounds.X, Bounds.Y, width, height);
            }
            return new Rect();
        }

        public bool HasVisibleBounds()
        {
            return GetVisibleBounds() != new Rect();
        }

        #region IMassCloneable

        /// <summary>
        /// Cloneable content clones itself with no parent. Filter-container content is proto-cloned
        /// and, if its filter resolves, gets a filter cloned through the helper. Any other content
        /// is proto-cloned. The item's own properties are copied into a fresh StatPageItem and
        /// proto-cloned, and IdInPage is not copied.
        /// </summary>
        public ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper)
        {
            ViewModelBase elementInPageClone;

            if (Content is IMassCloneable)
            {
                elementInPageClone = ((IMassCloneable)Content).MassClone(dialogResult, null, massCloneHelper);
            }
            else if (Content is IFilterContainer)
            {
                elementInPageClone = EditorFactory.GetViewModel(Content.GetModelBase().CloneByProto(), UndoRedoManager, null);
                IFilterContainer content = (IFilterContainer)elementInPageClone;
                Filter filter = content.FilterId.GetFilter();
                if(filter != null)
                {
                    content.FilterId = massCloneHelper.CloneFilter(filter, dialogResult).Id;
                }
            }
            else
            {
                elementInPageClone = EditorFactory.GetViewModel(Content.GetModelBase().CloneByProto(), UndoRedoManager, null);
            }

            StatPageItem modelClone = SetModelProperites(new StatPageItem()).CloneByProto();
            
            if (dialogResult.ApplyDisplayConditions && dialogResult.CloneByParameters)
            {
                // GetOrCreateDisplayOptions is needed because SetModelProperites stores default
                // options as null. The options are adjusted only when both dialog flags are set.
                massCloneHelper.SetDisplayOptions(modelClone.GetOrCreateDisplayOptions(), dialogResult);
            }

            return new StatPageItemViewModel(modelClone, elementInPageClone, UndoRedoManager, parent);
        }

        #endregion
    }
}
