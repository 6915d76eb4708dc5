/*
 * Edits one cell of a stats table: SetModel loads grid position, spans, background, border,
 * padding and content from a StatsTableCell, and GetModel writes them back along with alignment
 * and display options. Each user edit first pushes an operation that restores the previous value
 * onto the shared UndoRedoManager, then changes the property, so undo replays the old value
 * through the same method. Drag-and-drop handlers accept filters, badges, expression stats or
 * another cell with equal spans, and replace the content. The target cell is highlighted after
 * ParentTable clears the other cells' highlights. The alignment dialog and display options view
 * models are built lazily on first access and report changes back through event handlers.
 */
namespace ZenreVex.PopupHudEditor
{
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using global::Common;
	using ZenreVex.Common;
	using ZenreVex.Common.UndoRedo.Zenmenia;
	using ZenreVex.Model;


	public partial class StatsTableCellViewModel : ViewModelBase<StatsTableCell>, IFocusable<StatsTableCellViewModel>, ISelectable<StatsTableCellViewModel>,
		IDropReceiver<Filter>, IDropReceiver<Badge>, IDropReceiver<ExpressionStat>,
		IDropReceiver<StatsTableCellViewModel>, IMultipleDragSource, IHasDisplayOptionsViewModel, IHasIsDisplayOptionsHidden
	{
		/// <summary>
		/// Shared undo stack. SetModel hands it to the content, background and border view models,
		/// and every undoable method here pushes its restoring operation onto it, so it needs to be
		/// assigned before SetModel runs.
		/// </summary>
		[CompareIgnore]
		public UndoRedoManager UndoRedoManager;

		#region EVENTS
		public event Action<StatsTableCellViewModel> GotFocus;
		public event Action<StatsTableCellViewModel> LostFocus;
		public event Action<StatsTableCellViewModel> Unselected;
		public event Action<StatsTableCellViewModel> Selected;
		public event Action<StatsTableCellViewModel> DisplayOptionsChanged;
		public event Action<StatsTableCellViewModel> IsHighLightedChanged;
		#endregion

		#region FIELDS

		/// <summary>
		/// Minimum content size per spanned column or row. For ColumnSpan 2 with left and right
		/// padding of 3, MinWidth is 25 * 2 + 3 + 3 = 56.
		/// </summary>
		public const double MinContentWidth = 25;
		public const double MinContentHeight = 19;

		public bool IsHightlightedUntilMouseLeave;

		/// <summary>
		/// Grid position and size in table cells. The span setters recompute MinWidth and
		/// MinHeight.
		/// </summary>
		private int column;
		private int row;
		private int columnSpan;
		private int rowSpan;

		private bool isFocused;
		private bool isSelected;
		private bool hasKeyboardFocus;
		/// <summary>
		/// Content view model of the cell. The Content setter makes this cell its Parent.
		/// </summary>
		private ViewModelBase content;

		private double minWidth;
		private double minHeight;

		private StatsTableViewModel parentTable;
		private Thickness padding;

		private Thickness selectionBorderThickness;

		/// <summary>
		/// Stays null until the AlignmentDialog getter creates it. While it is null, GetModel and
		/// GetStyle fall back to the alignment stored on the model.
		/// </summary>
		private AlignmentDialogViewModel alignmentDialog;
		/// <summary>
		/// Stays null until the DisplayOptions getter creates it. While it is null, GetModel keeps
		/// Model.DisplayOptions unchanged.
		/// </summary>
		private DisplayOptionsViewModel displayOptions;
		private bool isDisplayOptionsHidden;
		/// <summary>
		/// True only while the display options are non-default and the cell is focused, or is the
		/// only selected cell.
		/// </summary>
		private bool isDisplayOptionsMarkerShown;

		/// <summary>
		/// Rendered size. SetActualSizeToDefault derives it from the parent table's column widths
		/// and row heights.
		/// </summary>
		private double actualWidth;
		private double actualHeight;
		private bool isHighLighted;

		private TemplatableViewModel<CellBackground, CellBackgroundViewModel> background;

		private TemplatableViewModel<BorderOptions, BorderOptionsViewModel> border;
		private Thickness borderThickness;

		private bool showOnlyOnHero;

		#endregion

		#region METHODS

#pragma warning disable SA1600 // ElementsMustBeDocumented
		/// <summary>
		/// Loads the model without pushing any undo operation; SetModelUndoable wraps this call
		/// when undo is needed. The span setters compute minimums with the old padding, and the
		/// Padding setter below recomputes both minimums, so they end up consistent with the model.
		/// </summary>
		public override void SetModel(StatsTableCell model)
		{
			this.Column = model.Column;
			this.Row = model.Row;
			this.ColumnSpan = model.ColumnSpan;
			this.RowSpan = model.RowSpan;

			this.SetBackground(model);
			this.SetBorders(model);

			this.Padding = model.Padding.ToThickness();

			this.SetContent(model);
			this.IsDisplayOptionsHidden = model.IsDisplayOptionsHidden;
			this.ShowOnlyOnHero = model.ShowOnlyOnHero;
		}

		private void SetContent(StatsTableCell model)
		{
			// A model without content gets an empty TextCellContent, so Content is non-null after
			// SetModel.
			this.Content = EditorFactory.GetViewModel<ProtoObject>(model.Content ?? new TextCellContent(), this.UndoRedoManager, this);
		}

		private void SetBackground(StatsTableCell model)
		{
			try
			{
				// The stored background is used only when it is non-null and IsValid returns true;
				// a null background gives false through the ?? and falls back to
				// CellBackground.Default.
				this.Background = new TemplatableViewModel<CellBackground, CellBackgroundViewModel>(model.Background?.IsValid() ?? false ? model.Background : new Templatable<CellBackground>(CellBackground.Default), x => new CellBackgroundViewModel(x), this.UndoRedoManager, null);
			}
			catch (InvalidOperationException)
			{
				this.Background = new TemplatableViewModel<CellBackground, CellBackgroundViewModel>(new Templatable<CellBackground>(CellBackground.Default), x => new CellBackgroundViewModel(x), this.UndoRedoManager, null);
			}

			// BorderThickness is loaded here, together with the background, rather than in
			// SetBorders.
			this.BorderThickness = model.BorderThickness.ToThickness();
		}

		private void SetBorders(StatsTableCell model)
		{
			try
			{
				// Same fallback rule as the background: a null or invalid border is replaced by a
				// fresh BorderOptions.
				this.Border = new TemplatableViewModel<BorderOptions, BorderOptionsViewModel>(model.Border != null && model.Border.IsValid() ? model.Border : new Templatable<BorderOptions>(new BorderOptions()), x => new BorderOptionsViewModel(x), this.UndoRedoManager, null);
			}
			catch (InvalidOperationException)
			{
				this.Border = new TemplatableViewModel<BorderOptions, BorderOptionsViewModel>(new Templatable<BorderOptions>(new BorderOptions()), x => new BorderOptionsViewModel(x), this.UndoRedoManager, null);
			}
		}

		/// <summary>
		/// Writes this cell's state into the given model and returns that same instance. Callers
		/// that need a snapshot pass Model.CloneByProto() so that Model itself is not the object
		/// written to.
		/// </summary>
		public override StatsTableCell GetModel(StatsTableCell model)
		{
			model.Column = this.Column;
			model.Row = this.Row;
			model.RowSpan = this.RowSpan;
			model.ColumnSpan = this.ColumnSpan;
			model.Background = this.Background.GetModelOrNull();
			model.Border = this.Border.GetModelOrNull();
			model.BorderThickness = this.BorderThickness.ToSerializableThickness();
			model.Padding = this.Padding.ToSerializableThickness();
			model.Content = this.Content.GetModelBase() as ProtoObject;

			// Alignment is written only when the dialog exists; otherwise the passed model keeps
			// whatever alignment it already had.
			if (this.alignmentDialog != null)
			{
				model.VerticalAlignment = this.alignmentDialog.VerticalAlignment;
				model.HorizontalAlignment = this.alignmentDialog.HorizontalAlignment;
			}

			// Uses the display options view model when one was created, otherwise the current
			// Model's options.
			model.DisplayOptions = this.displayOptions?.GetModel() ?? this.Model.DisplayOptions;
			// When the opportunities range is not zero-to-infinity and the filter id was not set
			// by hand, the id follows the filter held by the content.
			if (model.DisplayOptions != null && !model.DisplayOptions.Opportunities.IsZeroToInf &&
				!model.DisplayOptions.IsOpportunityFilterIdSetManually && model.Content is IFilterContainer)
			{
				model.DisplayOptions.OpportuniesFilterId = (model.Content as IFilterContainer).FilterId;
			}

			// Options are dropped to null when they are default, and also, whatever their state,
			// when the content reports itself as default.
			if ((model.DisplayOptions != null && model.DisplayOptions.IsDefault()) ||
				(model.Content is IHasIsDefault && (model.Content as IHasIsDefault).IsDefault()))
			{
				model.DisplayOptions = null;
			}

			model.ShowOnlyOnHero = this.ShowOnlyOnHero;

			return model;
		}
#pragma warning restore SA1600 // ElementsMustBeDocumented

		/// <summary>
		/// The dialog starts from the model's alignment. The preview event records undo before a
		/// change, and the changed event applies the new alignment to the content.
		/// </summary>
		private void CreateAlignmentDialog()
		{
			this.alignmentDialog = new AlignmentDialogViewModel(this.Model.VerticalAlignment, this.Model.HorizontalAlignment);
			this.alignmentDialog.PreviewAlignmentChanged += this.OnPreviewAlignmentChanged;
			this.alignmentDialog.AlignmentChanged += this.OnAlignmentDialogChanged;
		}

		/// <summary>
		/// Two handlers listen to Changed and run in subscription order, so the marker value left
		/// in place is the one set by OnDisplayOptionsModelUpdatedWithSelect. Each handler also
		/// raises DisplayOptionsChanged.
		/// </summary>
		private void CreateDisplayOptionsViewModel()
		{
			this.displayOptions = new DisplayOptionsViewModel(this.Model.DisplayOptions ?? new DisplayOptions());
			this.displayOptions.Changed += this.OnDisplayOptionsChanged;
			this.displayOptions.ModelUpdated += this.OnDisplayOptionsModelUpdated;
			this.displayOptions.Changed += this.OnDisplayOptionsModelUpdatedWithSelect;
		}

		/// <summary>
		/// Called by the Padding setter, because padding affects both minimums.
		/// </summary>
		private void UpdateMinWidthHeight()
		{
			this.MinWidth = MinContentWidth * this.ColumnSpan + this.padding.Left + this.padding.Right;
			this.MinHeight = MinContentHeight * this.RowSpan + this.padding.Top + this.padding.Bottom;
		}

		private void UpdateMinWidth()
		{
			this.MinWidth = MinContentWidth * this.ColumnSpan + this.padding.Left + this.padding.Right;
		}

		private void UpdateMinHeight()
		{
			this.MinHeight = MinContentHeight * this.RowSpan + this.padding.Top + this.padding.Bottom;
		}

		/// <summary>
		/// Called from the preview handler, so it reads the alignment before the dialog changes it.
		/// Reading AlignmentDialog creates the dialog if needed.
		/// </summary>
		private void SaveAlignDialogForUndo()
		{
			VerticalAlignment verticalAlignBuf = this.AlignmentDialog.VerticalAlignment;
			HorizontalAlignment horizontalAlignBuf = this.AlignmentDialog.HorizontalAlignment;
			this.UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.AlignmentDialog.Align(verticalAlignBuf, horizontalAlignBuf)), this, string.Empty);
		}

		/// <summary>
		/// Tells whether the given area shares a grid cell with this cell. A single grid cell takes
		/// the fast path: it hits when the column lies in Column..Column+ColumnSpan-1 and the row
		/// in Row..Row+RowSpan-1. For Column 2 and ColumnSpan 3, columns 2 to 4 match and column 5
		/// returns false.
		/// </summary>
		public bool Intersects(int column, int row, int columnSpan = 1, int rowSpan = 1)
		{
			if (columnSpan == 1 && rowSpan == 1)
			{
				if (this.Column > column)
				{
					return false;
				}

				if (column > this.Column + this.ColumnSpan - 1)
				{
					return false;
				}

				if (this.Row > row)
				{
					return false;
				}

				return row <= (this.Row + this.RowSpan) - 1;
			}

			// Larger areas compare both areas as rectangles in grid units through
			// Rect.OverlayedBy.
			return new Rect(column, row, columnSpan, rowSpan).OverlayedBy(new Rect(this.Column, this.Row, this.ColumnSpan, this.RowSpan));
		}

		/// <summary>
		/// Undo adds -delta. For example, delta 2 on span 1 gives 3, and undo adds -2 to return to
		/// 1. The push comes before the change, so the stack holds the restoring step.
		/// </summary>
		public void IncrementColumnSpan(int delta)
		{
			this.UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.IncrementColumnSpan(-delta)), this, string.Empty);

			this.ColumnSpan += delta;
		}

		public void IncrementRowSpan(int delta)
		{
			this.UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.IncrementRowSpan(-delta)), this, string.Empty);

			this.RowSpan += delta;
		}

		/// <summary>
		/// Checks only the cell's top-left grid position against the inclusive bounds; spans are
		/// ignored, so a wide cell that starts inside counts even if it extends past maxColumn.
		/// </summary>
		public bool IsInRectangle(int minColumn, int minRow, int maxColumn, int maxRow)
		{
			if (minColumn > this.Column)
			{
				return false;
			}

			if (this.Column > maxColumn)
			{
				return false;
			}

			if (minRow > this.Row)
			{
				return false;
			}

			return this.Row <= maxRow;
		}

		/// <summary>
		/// Stores the span read before the change; undo sets it back through this method, which
		/// pushes its own restoring step for redo.
		/// </summary>
		public void SetColumnSpan(int columnSpan)
		{
			int buf = this.columnSpan;
			this.UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => this.SetColumnSpan(buf)), this, string.Empty);
			this.ColumnSpan = columnSpan;
		}


		/// <summary>
		/// Same pattern as SetColumnSpan, for rows.
		/// </summary>
		public void SetRownSpan(int rowSpan)
		{
			int buf = this.rowSpan;
			this.UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.SetRownSpan(buf)), this, string.Empty);
			this.RowSpan = rowSpan;
		}

		/// <summary>
		/// A cell is empty when it has no content, or when its content is text that is null or
		/// whitespace. Every other content type counts as non-empty, even when that content holds
		/// no data.
		/// </summary>
		public bool IsEmpty()
		{
			return this.Content == null || (this.Content is TextCellContentViewModel && string.IsNullOrWhiteSpace((this.Content as TextCellContentViewModel).Text));
		}

		/// <summary>
		/// Builds a CellStyle from the current font options (only for content with templatable font
		/// options), the alignment and the background. ApplyStyle uses it as the state to return to
		/// on undo.
		/// </summary>
		public CellStyle GetStyle()
		{
			CellStyle style = new CellStyle();
			if (this.Content is IHasTemplatableFontOptionsViewModel)
			{
				style.FontOptions = (this.Content as IHasTemplatableFontOptionsViewModel).FontOptions.GetModel().CloneByProto();
			}

			style.VerticalAlignment = this.alignmentDialog?.VerticalAlignment ?? this.Model.VerticalAlignment;
			style.HorizontalAlignment = this.alignmentDialog?.HorizontalAlignment ?? this.Model.HorizontalAlignment;
			style.Background = this.Background.GetModel().CloneByProto();
			return style;
		}

		/// <summary>
		/// Reports whether the content supports font options or alignment.
		/// </summary>
		public bool HasStyle()
		{
			return this.Content is IHasFontOptionsViewModel || this.Content is IHasAlignment;
		}

		/// <summary>
		/// Font options are applied only when the style carries them and the content accepts them.
		/// Alignment and background are always applied. Undo reapplies the style captured just
		/// before.
		/// </summary>
		public void ApplyStyle(CellStyle style)
		{
			CellStyle styleBuf = this.GetStyle();
			this.UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.ApplyStyle(styleBuf)), this, string.Empty);

			if (style.FontOptions != null && this.Content is IHasTemplatableFontOptionsViewModel)
			{
				this.Content.Cast<IHasTemplatableFontOptionsViewModel>().FontOptions.SetModel(style.FontOptions);
			}

			// Reading AlignmentDialog creates the dialog on first use, and its events then apply
			// the alignment to the content.
			this.AlignmentDialog.Align(style.VerticalAlignment, style.HorizontalAlignment);
			this.Background.SetModel(style.Background);
		}

		/// <summary>
		/// Replaces the content with a new text view model; this is undoable through SetContent.
		/// </summary>
		public void SetTextContent(string text)
		{
			this.SetContent(new TextCellContentViewModel(new TextCellContent(text), this.UndoRedoManager, this, true));
		}

		/// <summary>
		/// Content must be non-null, because its Parent is set after the assignment. Undo restores
		/// the previous view model instance.
		/// </summary>
		public void SetContent(ViewModelBase content)
		{
			ViewModelBase contentBuf = this.Content;
			this.UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.SetContent(contentBuf)), this, string.Empty);

			this.Content = content;
			content.Parent = this;
		}

		/// <summary>
		/// Has effect only when the content implements IHasAlignment; for other content nothing
		/// changes and no undo step is pushed. Note the argument order: horizontal, then vertical.
		/// </summary>
		public void SetAlignment(HorizontalAlignment horizontal, VerticalAlignment vertical)
		{
			if (this.Content is IHasAlignment)
			{
				IHasAlignment model = this.Content.Cast<IHasAlignment>();
				HorizontalAlignment horizontalBuf = model.HorizontalAlignment;
				VerticalAlignment verticalBuf = model.VerticalAlignment;

				this.UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.SetAlignment(horizontalBuf, verticalBuf)), this, "Cell.SetAlignment");

				model.HorizontalAlignment = horizontal;
				model.VerticalAlignment = vertical;
			}
		}

		/// <summary>
		/// Takes the larger of the minimum size and the combined width of the spanned columns. For
		/// example, MinWidth 56 with spanned columns of 40 gives 56.
		/// </summary>
		public void SetActualSizeToDefault()
		{
			this.ActualWidth = Math.Max(this.MinWidth, this.ParentTable.GetColumnsActualWidth(this.Column, this.ColumnSpan));
			this.ActualHeight = Math.Max(this.MinHeight, this.ParentTable.GetRowsActualHeight(this.Row, this.RowSpan));
		}

		/// <summary>
		/// Bounds are relative to the cell's origin: the negated cell offset, sized to the first
		/// spanned column and row. For a cell at (100, 20) with a first column of 60 and a first
		/// row of 19, the result is Rect(-100, -20, 60, 19).
		/// </summary>
		public Rect GetMinResizingContainerBounds()
		{
			Rect cellBounds = this.ParentTable.GetCellBounds(this);
			return new Rect(-cellBounds.X, -cellBounds.Y, this.ParentTable.GetColumnActualWidth(this.Column), this.ParentTable.GetRowActualHeight(this.Row));
		}

		/// <summary>
		/// The origin is the cell size minus its last spanned column or row. The size runs from the
		/// cell to the table's far edge. For a cell 120 wide whose last column is 50, placed at X
		/// 100 in a table 400 wide, this gives X 70 and width 300.
		/// </summary>
		public Rect GetMaxResizingContainerBounds()
		{
			Rect cellBounds = this.ParentTable.GetCellBounds(this);
			return new Rect(cellBounds.Width - this.ParentTable.GetColumnActualWidth(this.Column + this.ColumnSpan - 1),
				cellBounds.Height - this.ParentTable.GetRowActualHeight(this.Row + this.RowSpan - 1),
				this.ParentTable.ActualWidth - cellBounds.X,
				this.ParentTable.ActualHeight - cellBounds.Y);
		}

		/// <summary>
		/// Padding changes go through the Padding setter, which recomputes MinWidth and MinHeight.
		/// </summary>
		public void SetPadding(Thickness padding)
		{
			Thickness paddingBuf = this.Padding;
			this.UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => this.SetPadding(paddingBuf)), this, "SetCellPadding");
			this.Padding = padding;
		}

		public override string ToString()
		{
			return $"{Column},{Row} : {Content?.ToString() ?? "null"}";
		}

		/// <summary>
		/// Empty cells give null, so nothing is dragged from them.
		/// </summary>
		public object GetDragData()
		{
			if (!this.IsEmpty())
			{
				return this;
			}

			return null;
		}

		/// <summary>
		/// Both changes are made inside one UndoTransaction scope, which ends when the using block
		/// disposes it.
		/// </summary>
		public void SetBorder(Thickness borderThicknes, BorderOptions customBorderOptions, Template<BorderOptions> template)
		{
			using (new UndoTransaction(this.UndoRedoManager, string.Empty))
			{
				this.SetBorderThickness(borderThicknes);
				this.Border.SetValuesUndoable(customBorderOptions, template);
			}
		}

		public void SetBorderThickness(Thickness borderThickness)
		{
			Thickness borderThicknessBuf = this.BorderThickness;
			this.UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.SetBorderThickness(borderThicknessBuf)), this, string.Empty);

			this.BorderThickness = borderThickness;
		}

		/// <summary>
		/// Keeps which edges are present (thickness above zero) and scales them by the border's
		/// EdgeValue. Nothing is pushed for undo here.
		/// </summary>
		public void UpdateBorder(BorderOptions borderOptions)
		{
			this.BorderThickness = ThicknessHelper.Create(this.BorderThickness.Left > 0, this.BorderThickness.Top > 0, this.BorderThickness.Right > 0, this.BorderThickness.Bottom > 0).Multiply(borderOptions.EdgeValue);
		}

		public bool ContainsMultiEntity()
		{
			return this.Content is IMultiEntityContainer;
		}

		/// <summary>
		/// Returns 0 when the content does not hold a filter; drag handling treats 0 as "no
		/// filter".
		/// </summary>
		public int GetFilterId()
		{
			if (this.Content is IMultiEntityContainer<Filter>)
			{
				return this.Content.Cast<IMultiEntityContainer<Filter>>().EntityId;
			}

			return 0;
		}

		/// <summary>
		/// Captures the current state as a model and pushes a step that reapplies it through this
		/// same method, so redo gets its own snapshot.
		/// </summary>
		private void SetModelUndoable(StatsTableCell cell)
		{
			StatsTableCell modelBuf = this.GetModel(this.Model.CloneByProto()).CloneByProto();
			this.UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.SetModelUndoable(modelBuf)), this, "StatsTableCell.SetModelUndoable");

			this.SetModel(cell);
		}

		public bool IsWide()
		{
			return this.ColumnSpan > 1 || this.RowSpan > 1;
		}

		/// <inheritdoc/>
		public IEnumerable<object> GetDragDatas()
		{
			// Yields zero, one or two items: the cell when it is not empty, and the filter entity
			// when the content holds one.
			List<object> dragDatas = new List<object>();

			if (!this.IsEmpty())
			{
				dragDatas.Add(this);
			}

			int filterId = this.GetFilterId();
			if (filterId != 0)
			{
				dragDatas.Add(filterId.GetEntity<Filter>());
			}

			return dragDatas;
		}

		/// <inheritdoc/>
		public bool OnDragOver(Filter filter)
		{
			// Rejects a missing filter, a filter id of 0, and the filter the cell already shows.
			if (filter == null || filter.Id == 0)
			{
				return false;
			}

			if (filter.Id == this.GetFilterId())
			{
				return false;
			}

			return this.OnMultiEntityDragOver(filter);
		}

		/// <inheritdoc/>
		public bool OnDragOver(Badge badge)
		{
			// Rejects only a badge identical to the one already shown; every other case highlights
			// the cell and accepts.
			if (this.Content is BadgeCellContentViewModel)
			{
				if ((this.Content as BadgeCellContentViewModel).EntityId == badge?.Id)
				{
					return false;
				}
			}

			return this.OnMultiEntityDragOver(badge);
		}

		/// <inheritdoc/>
		public bool OnDragOver(ExpressionStat expressionStat)
		{
			// Same rule as for badges, applied to expression stats.
			if (this.Content is ExpressionStatCellContentViewModel)
			{
				if ((this.Content as ExpressionStatCellContentViewModel).EntityId == expressionStat?.Id)
				{
					return false;
				}
			}

			return this.OnMultiEntityDragOver(expressionStat);
		}

		/// <inheritdoc/>
		public bool OnDragOver(StatsTableCellViewModel cell)
		{
			// Highlighting happens before the checks, so a cell that refuses the drop (itself, or
			// a cell with different spans) still shows as the target.
			if (!this.IsHighLighted)
			{
				this.ParentTable.UnhighlightAllCells();
				this.IsHighLighted = true;
			}

			if (cell == this)
			{
				return false;
			}

			// Only a cell with exactly the same column and row spans is accepted.
			if (cell.ColumnSpan != this.ColumnSpan)
			{
				return false;
			}

			return cell.RowSpan == this.RowSpan;
		}

		/// <inheritdoc/>
		public bool OnMultiEntityDragOver(MultiEntity entity)
		{
			// The IsHighLighted check avoids clearing the whole table on every drag-over event.
			// Clearing first keeps a single cell highlighted.
			if (!this.IsHighLighted)
			{
				this.ParentTable.UnhighlightAllCells();
				this.IsHighLighted = true;
			}

			return true;
		}

		/// <summary>
		/// Drop handlers clear the highlight, then replace the content through the undoable
		/// SetContent.
		/// </summary>
		public void Receive(Badge badge)
		{
			this.IsHighLighted = false;
			this.SetContent(new BadgeCellContentViewModel(
				new BadgeCellContent(badge),
				true,
				this));
		}

		public void Receive(ExpressionStat expressionStat)
		{
			this.IsHighLighted = false;
			this.SetContent(new ExpressionStatCellContentViewModel(
				new StatCellContent<ExpressionStat>(expressionStat),
				this.UndoRedoManager,
				this));
		}

		public void Receive(Filter filter)
		{
			this.IsHighLighted = false;
			this.SetContent(new FilterCellContentViewModel(
				new StatCellContent<Filter>(filter),
				this.UndoRedoManager,
				this));
		}

		/// <summary>
		/// Repeats the drag-over checks, since a drop can arrive without them. The source cell is
		/// only read; its content is copied into this cell.
		/// </summary>
		public void Receive(StatsTableCellViewModel cell)
		{
			if (cell == this || cell.ColumnSpan != this.ColumnSpan || cell.RowSpan != this.RowSpan)
			{
				return;
			}

			this.IsHighLighted = false;

			// Snapshot of the source cell with its position rewritten to this cell's.
			StatsTableCell otherModell = cell.GetModel(cell.Model.CloneByProto()).CloneByProto();
			otherModell.Column = this.Column;
			otherModell.Row = this.Row;

			StatsTableCell modelBuf = this.GetModel(this.Model.CloneByProto()).CloneByProto();

			using (new UndoTransaction(this.UndoRedoManager, string.Empty))
			{
				// The snapshot of this cell is pushed first inside the transaction, so one undo
				// restores the whole cell.
				this.UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.SetModelUndoable(modelBuf)), this, "StatsTableCell.SetModelUndoableReceiveCell");

				// The source background is copied only when GetModel produced a non-null one.
				if (otherModell.Background != null)
				{
					this.Background.SetModel(otherModell.Background);
					this.Background.Model = otherModell.Background;
				}

				// The private model overload builds a new content view model and pushes no undo
				// step of its own; the snapshot above covers it.
				this.SetContent(otherModell);
				this.IsDisplayOptionsHidden = otherModell.IsDisplayOptionsHidden;
				// SetAlignment pushes its own step inside the same transaction, and does so only
				// when the new content supports alignment.
				this.SetAlignment(otherModell.HorizontalAlignment, otherModell.VerticalAlignment);
			}
		}

		/// <summary>
		/// Runs before the dialog changes, so undo gets the old alignment.
		/// </summary>
		private void OnPreviewAlignmentChanged(AlignmentDialogViewModel alignmentDialog, AlignmentDialogChangedEventArgs alignmentDialogChangedEventArgs)
		{
			this.SaveAlignDialogForUndo();
		}

		private void OnAlignmentDialogChanged(AlignmentDialogViewModel alignmentDialog, AlignmentDialogChangedEventArgs alignmentDialogChangedEventArgs)
		{
			this.SetAlignment(alignmentDialogChangedEventArgs.HorizontalAlignment, alignmentDialogChangedEventArgs.VerticalAlignment);
		}

		private void OnDisplayOptionsChanged()
		{
			// Changes made while the view model loads its model are ignored here.
			if (!this.DisplayOptions.IsSettingModel)
			{
				this.DisplayOptionsChanged?.Invoke(this);
				this.IsDisplayOptionsMarkerShown = !this.DisplayOptions.GetModel().IsDefault() && this.IsFocused;
			}
		}

		private void OnDisplayOptionsModelUpdated()
		{
			this.DisplayOptionsChanged?.Invoke(this);

			this.IsDisplayOptionsMarkerShown = !this.DisplayOptions.GetModel().IsDefault() && this.IsFocused;
		}

		private void OnDisplayOptionsModelUpdatedWithSelect()
		{
			this.DisplayOptionsChanged?.Invoke(this);

			// Unlike the other handlers, the marker also stays shown when this is the only
			// selected cell in the table.
			this.IsDisplayOptionsMarkerShown = !this.DisplayOptions.GetModel().IsDefault() && (this.IsFocused || (this.IsSelected && this.ParentTable.SelectedCells.Count == 1));
		}

		#endregion

		#region PROPERTIES
		public int Column
		{
			get
			{
				return this.column;
			}

			set
			{
				this.column = value;
				this.RaisePropertyChanged(nameof(this.Column));
			}
		}

		public int Row
		{
			get
			{
				return this.row;
			}

			set
			{
				this.row = value;
				this.RaisePropertyChanged(nameof(this.Row));
			}
		}

		/// <summary>
		/// Each assignment recomputes MinWidth. The value is stored as given, without a range
		/// check.
		/// </summary>
		public int ColumnSpan
		{
			get
			{
				return this.columnSpan;
			}

			set
			{
				this.columnSpan = value;
				this.UpdateMinWidth();

				this.RaisePropertyChanged(nameof(this.ColumnSpan));
			}
		}

		public int RowSpan
		{
			get
			{
				return this.rowSpan;
			}

			set
			{
				this.rowSpan = value;
				this.UpdateMinHeight();

				this.RaisePropertyChanged(nameof(this.RowSpan));
			}
		}

		/// <summary>
		/// The setter returns early on an unchanged value, so the focus events fire once per
		/// change. Reading DisplayOptions here creates that view model on the first focus.
		/// </summary>
		public bool IsFocused
		{
			get
			{
				return this.isFocused;
			}

			set
			{
				if (this.isFocused == value)
				{
					return;
				}

				this.isFocused = value;

				this.RaisePropertyChanged(nameof(this.IsFocused));
				if (value)
				{
					this.GotFocus?.Invoke(this);

					this.SelectionBorderThickness = new Thickness(1);
					if (!this.DisplayOptions.GetModel().IsDefault())
					{
						this.IsDisplayOptionsMarkerShown = true;
					}
				}
				else
				{
					// Losing focus also drops keyboard focus and hides both the marker and the
					// 1-pixel selection border.
					this.HasKeyboardFocus = false;
					this.LostFocus?.Invoke(this);

					this.IsDisplayOptionsMarkerShown = false;
					this.SelectionBorderThickness = new Thickness(0);
				}
			}
		}

		/// <summary>
		/// Events and the property change notice fire only on a real change. The parent editor is
		/// told when the cell is selected.
		/// </summary>
		public bool IsSelected
		{
			get
			{
				return this.isSelected;
			}

			set
			{
				bool changed = !(this.isSelected == value);
				this.isSelected = value;

				if (changed)
				{
					if (value)
					{
						this.Selected?.Invoke(this);

						EditorViewModel parentEditor = this.FindParent<EditorViewModel>();
						parentEditor?.OnItemInWorkingAreaSelected(this);
					}
					else
					{
						this.Unselected?.Invoke(this);
					}

					// The marker stays visible while the cell is still focused.
					if (!this.IsSelected && !this.IsFocused)
					{
						this.IsDisplayOptionsMarkerShown = false;
					}

					this.RaisePropertyChanged(nameof(this.IsSelected));
				}
			}
		}

		public bool HasKeyboardFocus
		{
			get
			{
				return this.hasKeyboardFocus;
			}

			set
			{
				if (this.hasKeyboardFocus == value)
				{
					return;
				}

				this.hasKeyboardFocus = value;

				this.RaisePropertyChanged(nameof(this.HasKeyboardFocus));
			}
		}

		public void Select()
		{
			this.IsSelected = true;
		}

		/// <summary>
		/// Any non-null value is made a child of this cell.
		/// </summary>
		public ViewModelBase Content
		{
			get
			{
				return this.content;
			}

			set
			{
				this.content = value;
				if (value != null)
				{
					value.Parent = this;
				}

				this.RaisePropertyChanged(nameof(this.Content));
			}
		}

		public double MinWidth
		{
			get
			{
				return this.minWidth;
			}

			set
			{
				this.minWidth = value;
				this.RaisePropertyChanged(nameof(this.MinWidth));
			}
		}

		public double MinHeight
		{
			get
			{
				return this.minHeight;
			}

			set
			{
				this.minHeight = value;
				this.RaisePropertyChanged(nameof(this.MinHeight));
			}
		}

		public StatsTableViewModel ParentTable
		{
			get
			{
				return this.parentTable;
			}

			set
			{
				this.parentTable = value;
				this.RaisePropertyChanged(nameof(this.ParentTable));
			}
		}

		public Thickness Padding
		{
			get
			{
				return this.padding;
			}

			set
			{
				this.padding = value;
				this.UpdateMinWidthHeight();

				this.RaisePropertyChanged(nameof(this.Padding));
			}
		}

		public Thickness SelectionBorderThickness
		{
			get
			{
				return this.selectionBorderThickness;
			}

			set
			{
				this.selectionBorderThickness = value;
				this.RaisePropertyChanged(nameof(this.SelectionBorderThickness));
			}
		}

		/// <summary>
		/// Creates the dialog on first read; GetModel then writes its alignment back to the model.
		/// </summary>
		public AlignmentDialogViewModel AlignmentDialog
		{
			get
			{
				if (this.alignmentDialog == null)
				{
					this.CreateAlignmentDialog();
				}

				return this.alignmentDialog;
			}

			set
			{
				this.alignmentDialog = value;
				this.RaisePropertyChanged(nameof(this.AlignmentDialog));
			}
		}

		/// <summary>
		/// Created on first read. From then on GetModel takes its options from this view model
		/// instead of Model.DisplayOptions.
		/// </summary>
		public DisplayOptionsViewModel DisplayOptions
		{
			get
			{
				if (this.displayOptions == null)
				{
					this.CreateDisplayOptionsViewModel();
				}

				return this.displayOptions;
			}

			set
			{
				this.displayOptions = value;
				this.RaisePropertyChanged(nameof(this.DisplayOptions));
			}
		}

		public bool IsDisplayOptionsHidden
		{
			get
			{
				return this.isDisplayOptionsHidden;
			}

			set
			{
				this.isDisplayOptionsHidden = value;
				this.RaisePropertyChanged(nameof(this.IsDisplayOptionsHidden));
			}
		}

		public bool IsDisplayOptionsMarkerShown
		{
			get
			{
				return this.isDisplayOptionsMarkerShown;
			}

			set
			{
				this.isDisplayOptionsMarkerShown = value;
				this.RaisePropertyChanged(nameof(this.IsDisplayOptionsMarkerShown));
			}
		}

		/// <summary>
		/// Set by SetActualSizeToDefault from the parent table's layout.
		/// </summary>
		[UndoRedoTestIgnore]
		public double ActualWidth
		{
			get
			{
				return this.actualWidth;
			}

			set
			{
				this.actualWidth = value;
				this.RaisePropertyChanged(nameof(this.ActualWidth));
			}
		}

		[UndoRedoTestIgnore]
		public double ActualHeight
		{
			get
			{
				return this.actualHeight;
			}

			set
			{
				this.actualHeight = value;
				this.RaisePropertyChanged(nameof(this.ActualHeight));
			}
		}

		/// <summary>
		/// Raises the property change notice and IsHighLightedChanged only when the value actually
		/// changes.
		/// </summary>
		public bool IsHighLighted
		{
			get
			{
				return this.isHighLighted;
			}

			set
			{
				bool changed = !(this.isHighLighted == value);

				this.isHighLighted = value;

				if (changed)
				{
					this.RaisePropertyChanged(nameof(this.IsHighLighted));

					this.IsHighLightedChanged?.Invoke(this);
				}
			}
		}

		public TemplatableViewModel<CellBackground, CellBackgroundViewModel> Background
		{
			get
			{
				return this.background;
			}

			set
			{
				this.background = value;
				this.RaisePropertyChanged(nameof(this.Background));
			}
		}

		public TemplatableViewModel<BorderOptions, BorderOptionsViewModel> Border
		{
			get
			{
				return this.border;
			}

			set
			{
				this.border = value;
				this.RaisePropertyChanged(nameof(this.Border));
			}
		}

		public Thickness BorderThickness
		{
			get
			{
				return this.borderThickness;
			}

			set
			{
				this.borderThickness = value;
				this.RaisePropertyChanged(nameof(this.BorderThickness));
			}
		}

		public bool ShowOnlyOnHero
		{
			get
			{
				return this.showOnlyOnHero;
			}

			set
			{
				this.showOnlyOnHero = value;
				this.RaisePropertyChanged(nameof(this.ShowOnlyOnHero));
			}
		}

		#endregion


	}
}
