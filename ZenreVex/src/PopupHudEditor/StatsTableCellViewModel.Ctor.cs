using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	public partial class StatsTableCellViewModel
	{
		/// <summary>
		/// The history and the table are set before SetModel, which builds the content with them.
		/// </summary>
		public StatsTableCellViewModel(StatsTableCell model, UndoRedoManager undoRedoManager, StatsTableViewModel parentTable)
			: base(model, false, parentTable)
		{
			this.UndoRedoManager = undoRedoManager;
			this.ParentTable = parentTable;
			this.SetModel(model);
		}

		private bool isDragHighlighted;

		/// <summary>
		/// The cell lies under a postflop diagram being dragged over the table.
		/// </summary>
		public bool IsDragHighlighted
		{
			get
			{
				return this.isDragHighlighted;
			}

			set
			{
				this.isDragHighlighted = value;
				this.RaisePropertyChanged(nameof(this.IsDragHighlighted));
			}
		}
	}
}
