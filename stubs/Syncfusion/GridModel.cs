// Stand-in for the Syncfusion grid's model and the small types around it (Syncfusion.Windows.Forms.Grid,
// Syncfusion.Windows.Forms): row heights, column widths (the QueryColWidth event may size a column), hidden
// columns, the current cell, cell ranges, event arguments and the plain settings' enums.
namespace Syncfusion.Windows.Forms
{
	[System.Flags]
	public enum BeginUpdateOptions
	{
		InvalidateAndScroll = 1,
		SmartPaint = 2,
		SynchronizeScrollBars = 4,
		BeginUpdateColWidths = 8,
		BeginUpdateRowHeights = 16,
		BeginUpdateSelections = 32
	}
}

namespace Syncfusion.Windows.Forms.Grid
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	#region Settings

	public enum GridSelectionFlags
	{
		None
	}

	public enum GridRefreshCurrentCellBehavior
	{
		RefreshRow
	}

	[Flags]
	public enum GridControllerOptions
	{
		ClickCells = 1,
		ResizeCells = 2,
		DragColumnHeader = 4
	}

	public enum GridDirectionType
	{
		None
	}

	public enum GridShowCurrentCellBorder
	{
		GrayWhenLostFocus
	}

	public enum GridScrollbarMode
	{
		Disabled,
		Enabled
	}

	public enum GridRangeOptions
	{
		MergeAllSpannedCells
	}

	public class GridProperties
	{
		public GridProperties()
		{
			this.GridLineColor = SystemColors.ControlDark;
			this.BackgroundColor = SystemColors.Control;
			this.FixedLinesColor = SystemColors.ControlDark;
		}

		public Color GridLineColor { get; set; }

		public Color BackgroundColor { get; set; }

		public Color FixedLinesColor { get; set; }
	}

	#endregion

	#region Ranges and events

	public class GridRangeInfo
	{
		private GridRangeInfo(int top, int left, int bottom, int right)
		{
			this.Top = top;
			this.Left = left;
			this.Bottom = bottom;
			this.Right = right;
		}

		public int Top { get; private set; }

		public int Left { get; private set; }

		public int Bottom { get; private set; }

		public int Right { get; private set; }

		public static GridRangeInfo Row(int rowIndex)
		{
			return new GridRangeInfo(rowIndex, 0, rowIndex, int.MaxValue);
		}

		public static GridRangeInfo Cells(int top, int left, int bottom, int right)
		{
			return new GridRangeInfo(top, left, bottom, right);
		}
	}

	public delegate void GridResizingColumnsEventHandler(object sender, GridResizingColumnsEventArgs e);

	public class GridResizingColumnsEventArgs : CancelEventArgs
	{
		public GridRangeInfo Columns { get; set; }
	}

	public delegate void GridRowColSizeEventHandler(object sender, GridRowColSizeEventArgs e);

	public class GridRowColSizeEventArgs : EventArgs
	{
		public GridRowColSizeEventArgs(int index, int size)
		{
			this.Index = index;
			this.Size = size;
		}

		public int Index { get; private set; }

		public int Size { get; set; }

		public bool Handled { get; set; }
	}

	public delegate void GridPrepareViewStyleInfoEventHandler(object sender, GridPrepareViewStyleInfoEventArgs e);

	public class GridPrepareViewStyleInfoEventArgs : EventArgs
	{
		public GridPrepareViewStyleInfoEventArgs(int rowIndex, int colIndex, GridStyleInfo style)
		{
			this.RowIndex = rowIndex;
			this.ColIndex = colIndex;
			this.Style = style;
		}

		public int RowIndex { get; private set; }

		public int ColIndex { get; private set; }

		public GridStyleInfo Style { get; private set; }
	}

	public delegate void GridCurrentCellDeactivatedEventHandler(object sender, GridCurrentCellDeactivatedEventArgs e);

	public class GridCurrentCellDeactivatedEventArgs : EventArgs
	{
		public GridCurrentCellDeactivatedEventArgs(int rowIndex)
		{
			this.RowIndex = rowIndex;
		}

		public int RowIndex { get; private set; }
	}

	#endregion

	#region Model

	public class GridHiddenCollection
	{
		private Hashtable hidden = new Hashtable();

		public bool this[int index]
		{
			get { return this.hidden[index] != null; }
			set { this.hidden[index] = value ? (object)true : null; }
		}
	}

	public class GridRowColCollection
	{
		private GridHiddenCollection hidden = new GridHiddenCollection();

		/// <summary>
		/// The header row or column is number 0 only.
		/// </summary>
		public int HeaderCount
		{
			get { return 0; }
		}

		public GridHiddenCollection Hidden
		{
			get { return this.hidden; }
		}
	}

	public class GridRowHeights
	{
		private GridControlBase grid;
		private Hashtable heights = new Hashtable();

		internal GridRowHeights(GridControlBase grid)
		{
			this.grid = grid;
		}

		public int this[int rowIndex]
		{
			get { return this.heights[rowIndex] != null ? (int)this.heights[rowIndex] : this.grid.DefaultRowHeight; }
			set { this.heights[rowIndex] = value; }
		}
	}

	public class GridColWidths
	{
		private const int DefaultWidth = 80;
		private GridModel model;
		private Hashtable widths = new Hashtable();

		internal GridColWidths(GridModel model)
		{
			this.model = model;
		}

		/// <summary>
		/// The width on screen: 0 when hidden, else as set or as the QueryColWidth handler says.
		/// </summary>
		public int this[int colIndex]
		{
			get
			{
				if (this.model.Cols.Hidden[colIndex])
				{
					return 0;
				}
				GridRowColSizeEventArgs e = new GridRowColSizeEventArgs(colIndex,
					this.widths[colIndex] != null ? (int)this.widths[colIndex] : DefaultWidth);
				this.model.OnQueryColWidth(e);
				return Math.Max(0, e.Size);
			}
			set
			{
				this.widths[colIndex] = value;
			}
		}

		public int GetTotal(int from, int to)
		{
			int total = 0;
			for (int col = from; col <= to; col++)
			{
				total += this[col];
			}
			return total;
		}

		/// <summary>
		/// Each column of the range becomes as wide as its widest text in the range's rows.
		/// </summary>
		public void ResizeToFit(GridRangeInfo range)
		{
			GridControlBase grid = this.model.Grid;
			for (int col = range.Left; col <= Math.Min(range.Right, grid.ColCount); col++)
			{
				int width = 20;
				for (int row = range.Top; row <= Math.Min(range.Bottom, grid.RowCount); row++)
				{
					width = Math.Max(width, TextRenderer.MeasureText(grid.CellText(row, col), grid.Font).Width + 8);
				}
				this.widths[col] = width;
			}
		}
	}

	public class GridModel
	{
		private GridControlBase grid;
		private GridRowColCollection rows = new GridRowColCollection();
		private GridRowColCollection cols = new GridRowColCollection();
		private GridRowHeights rowHeights;
		private GridColWidths colWidths;
		private GridProperties properties = new GridProperties();

		internal GridModel(GridControlBase grid)
		{
			this.grid = grid;
			this.rowHeights = new GridRowHeights(grid);
			this.colWidths = new GridColWidths(this);
		}

		public event GridRowColSizeEventHandler QueryColWidth;

		public int ColCount
		{
			get { return this.grid.ColCount; }
		}

		public GridRowColCollection Rows
		{
			get { return this.rows; }
		}

		public GridRowColCollection Cols
		{
			get { return this.cols; }
		}

		public GridRowHeights RowHeights
		{
			get { return this.rowHeights; }
		}

		public GridColWidths ColWidths
		{
			get { return this.colWidths; }
		}

		public GridProperties Properties
		{
			get { return this.properties; }
		}

		internal GridControlBase Grid
		{
			get { return this.grid; }
		}

		internal void OnQueryColWidth(GridRowColSizeEventArgs e)
		{
			if (this.QueryColWidth != null)
			{
				this.QueryColWidth(this, e);
			}
		}
	}

	/// <summary>
	/// The cell that has the focus; row and column -1 while there is none.
	/// </summary>
	public class GridCurrentCell
	{
		private GridControlBase grid;

		internal GridCurrentCell(GridControlBase grid)
		{
			this.grid = grid;
			this.Reset();
		}

		public int RowIndex { get; private set; }

		public int ColIndex { get; private set; }

		public bool IsInMoveTo { get; private set; }

		public int MoveToRowIndex { get; private set; }

		public int MoveFromRowIndex { get; private set; }

		public bool MoveFromActiveState { get; private set; }

		public bool HasCurrentCellAt(int rowIndex)
		{
			return this.RowIndex >= 0 && this.RowIndex == rowIndex;
		}

		/// <summary>
		/// An edit in progress is committed first; the old cell is deactivated and the new one
		/// activated, and the grid scrolls to it.
		/// </summary>
		public void MoveTo(int rowIndex, int colIndex)
		{
			// This stub never refuses a move, unlike Syncfusion, whose MoveTo returns false when
			// validation or a handler cancels it.
			this.grid.EndEdit();
			this.IsInMoveTo = true;
			this.MoveFromRowIndex = this.RowIndex;
			this.MoveToRowIndex = rowIndex;
			this.MoveFromActiveState = this.RowIndex >= 0;
			if (this.RowIndex >= 0)
			{
				this.grid.OnCurrentCellDeactivated(new GridCurrentCellDeactivatedEventArgs(this.RowIndex));
			}
			this.RowIndex = rowIndex;
			this.ColIndex = colIndex;
			this.grid.OnCurrentCellActivated(EventArgs.Empty);
			this.IsInMoveTo = false;
			this.grid.ScrollIntoView(rowIndex);
		}

		internal void Reset()
		{
			this.RowIndex = -1;
			this.ColIndex = -1;
		}
	}

	#endregion
}
