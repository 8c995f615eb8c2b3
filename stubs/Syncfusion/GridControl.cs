// Stand-in for the Syncfusion grid control (Syncfusion.Windows.Forms.Grid.GridControl, GridControlBase): cells in
// rows 1..RowCount and columns 1..ColCount under the header row 0 and beside the header column 0. It paints each
// cell with its resolved style, moves its current cell on a mouse press or the arrow keys, scrolls its rows, and
// edits in place the text of a cell that is not read-only.
namespace Syncfusion.Windows.Forms.Grid
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using Syncfusion.Windows.Forms;

	public class GridControlBase : Control, ISupportInitialize
	{
		private Dictionary<Point, GridStyleInfo> cells = new Dictionary<Point, GridStyleInfo>();
		private int rowCount;
		private int colCount;
		private int updateCount;
		private int topRow = 1;
		private int editRow = -1;
		private int editCol;
		private GridModel model;
		private GridCurrentCell currentCell;
		private GridBaseStylesMap baseStylesMap = new GridBaseStylesMap();
		private TextBox editor = new TextBox();
		/// <summary>
		/// This stub has only a vertical scroll bar, so columns wider than the control are cut off,
		/// whereas the Syncfusion grid can also scroll horizontally.
		/// </summary>
		private System.Windows.Forms.VScrollBar vScrollBar = new System.Windows.Forms.VScrollBar();

		public GridControlBase()
		{
			this.model = new GridModel(this);
			this.currentCell = new GridCurrentCell(this);
			this.TableStyle = new GridStyleInfo();
			this.DefaultRowHeight = 20;
			this.VScrollBehavior = GridScrollbarMode.Enabled;
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
				| ControlStyles.OptimizedDoubleBuffer | ControlStyles.Selectable, true);

			this.editor.Visible = false;
			this.editor.KeyDown += new KeyEventHandler(this.OnEditorKeyDown);
			this.editor.Leave += new EventHandler(this.OnEditorLeave);
			this.vScrollBar.Dock = DockStyle.Right;
			this.vScrollBar.Visible = false;
			this.vScrollBar.ValueChanged += new EventHandler(this.OnScroll);
			this.Controls.Add(this.editor);
			this.Controls.Add(this.vScrollBar);
		}

		#region Events

		public event EventHandler CurrentCellActivated;

		public event GridCurrentCellDeactivatedEventHandler CurrentCellDeactivated;

		public event GridPrepareViewStyleInfoEventHandler PrepareViewStyleInfo;

		/// <summary>
		/// Raised before columns are resized with the mouse; this grid offers no such resizing.
		/// </summary>
		public event GridResizingColumnsEventHandler ResizingColumns;

		#endregion

		#region Settings

		/// <summary>
		/// These settings are only stored and never read in this stub, except BorderStyle, which
		/// only decides the outline in OnPaint. Selection, Enter-key moves, themes and the
		/// current-cell border look the same whatever they hold, while Syncfusion acts on them.
		/// </summary>
		public GridSelectionFlags AllowSelection { get; set; }

		public BorderStyle BorderStyle { get; set; }

		public bool HorizontalThumbTrack { get; set; }

		public GridRefreshCurrentCellBehavior RefreshCurrentCellBehavior { get; set; }

		public GridControllerOptions ControllerOptions { get; set; }

		public GridBorderStyle DefaultGridBorderStyle { get; set; }

		public GridDirectionType EnterKeyBehavior { get; set; }

		public bool ThemesEnabled { get; set; }

		public GridShowCurrentCellBorder ShowCurrentCellBorderBehavior { get; set; }

		/// <summary>
		/// Enabled shows a scroll bar when the rows do not fit; Disabled never does.
		/// </summary>
		public GridScrollbarMode VScrollBehavior { get; set; }

		public int DefaultRowHeight { get; set; }

		/// <summary>
		/// Set by the grid's users along with VScrollBehavior, which decides the scroll bar.
		/// </summary>
		protected bool VScroll { get; set; }

		#endregion

		#region Cells and styles

		public GridModel Model
		{
			get { return this.model; }
		}

		public GridProperties Properties
		{
			get { return this.model.Properties; }
		}

		public GridRowHeights RowHeights
		{
			get { return this.model.RowHeights; }
		}

		public GridCurrentCell CurrentCell
		{
			get { return this.currentCell; }
		}

		public GridBaseStylesMap BaseStylesMap
		{
			get { return this.baseStylesMap; }
		}

		/// <summary>
		/// The style every cell falls back to.
		/// </summary>
		public GridStyleInfo TableStyle { get; set; }

		public System.Windows.Forms.VScrollBar VScrollBar
		{
			get { return this.vScrollBar; }
		}

		/// <summary>
		/// Rows past the count lose their cells; a current cell past it is given up.
		/// </summary>
		public int RowCount
		{
			get
			{
				return this.rowCount;
			}
			set
			{
				this.rowCount = value;
				this.RemoveCells(delegate(Point cell) { return cell.Y > value; });
				if (this.currentCell.RowIndex > value)
				{
					this.currentCell.Reset();
				}
				this.Repaint();
			}
		}

		public int ColCount
		{
			get
			{
				return this.colCount;
			}
			set
			{
				this.colCount = value;
				this.RemoveCells(delegate(Point cell) { return cell.X > value; });
				this.Repaint();
			}
		}

		/// <summary>
		/// The cell's own style, made on first use; what is set on it is painted.
		/// </summary>
		public GridStyleInfo this[int rowIndex, int colIndex]
		{
			get
			{
				lock (this.cells)
				{
					GridStyleInfo style;
					if (!this.cells.TryGetValue(new Point(colIndex, rowIndex), out style))
					{
						style = NewCellStyle(rowIndex);
						this.cells[new Point(colIndex, rowIndex)] = style;
					}
					this.Repaint();
					return style;
				}
			}
		}

		/// <summary>
		/// Empties the data cells, their styles included; the plug-in only clears with clearStyle.
		/// </summary>
		public void Clear(bool clearStyle)
		{
			this.EndEdit();
			this.RemoveCells(delegate(Point cell) { return cell.X > 0 && cell.Y > 0; });
			this.Repaint();
		}

		/// <summary>
		/// Options are ignored here and only a nesting count is kept. Repaint does nothing until
		/// EndUpdate brings the count back to zero, whereas Syncfusion uses the options to choose
		/// how the grid is refreshed.
		/// </summary>
		public void BeginUpdate(BeginUpdateOptions options)
		{
			this.updateCount++;
		}

		public void EndUpdate()
		{
			this.updateCount = Math.Max(0, this.updateCount - 1);
			this.Repaint();
		}

		/// <summary>
		/// The range and options are ignored, and the whole grid is repainted, whereas Syncfusion
		/// refreshes only the given range.
		/// </summary>
		public void RefreshRange(GridRangeInfo range, GridRangeOptions options)
		{
			this.Repaint();
		}

		void ISupportInitialize.BeginInit()
		{
		}

		void ISupportInitialize.EndInit()
		{
		}

		internal string CellText(int rowIndex, int colIndex)
		{
			lock (this.cells)
			{
				GridStyleInfo style;
				return this.cells.TryGetValue(new Point(colIndex, rowIndex), out style) ? style.Text : string.Empty;
			}
		}

		/// <summary>
		/// The style a cell is painted with: TableStyle, then its base style, then its own values.
		/// </summary>
		private GridStyleInfo ViewStyle(int rowIndex, int colIndex)
		{
			GridStyleInfo cell;
			lock (this.cells)
			{
				if (!this.cells.TryGetValue(new Point(colIndex, rowIndex), out cell))
				{
					cell = NewCellStyle(rowIndex);
				}
			}
			GridStyleInfo view = new GridStyleInfo();
			view.ModifyStyle(this.TableStyle, Syncfusion.Styles.StyleModifyType.Override);
			GridBaseStyle baseStyle = this.baseStylesMap[cell.BaseStyle];
			if (baseStyle != null)
			{
				view.ModifyStyle(baseStyle.StyleInfo, Syncfusion.Styles.StyleModifyType.Override);
			}
			view.ModifyStyle(cell, Syncfusion.Styles.StyleModifyType.Override);
			view.BaseStyle = cell.BaseStyle;
			return view;
		}

		private GridStyleInfo NewCellStyle(int rowIndex)
		{
			GridStyleInfo style = new GridStyleInfo();
			style.owner = this;
			style.rowIndex = rowIndex;
			return style;
		}

		private void RemoveCells(Predicate<Point> match)
		{
			lock (this.cells)
			{
				foreach (Point cell in new List<Point>(this.cells.Keys))
				{
					if (match(cell))
					{
						this.cells.Remove(cell);
					}
				}
			}
		}

		#endregion

		#region Current cell

		internal void OnCurrentCellActivated(EventArgs e)
		{
			if (this.CurrentCellActivated != null)
			{
				this.CurrentCellActivated(this, e);
			}
			this.Repaint();
		}

		internal void OnCurrentCellDeactivated(GridCurrentCellDeactivatedEventArgs e)
		{
			if (this.CurrentCellDeactivated != null)
			{
				this.CurrentCellDeactivated(this, e);
			}
		}

		/// <summary>
		/// Scrolls so that the row is the first or last one shown.
		/// </summary>
		internal void ScrollIntoView(int rowIndex)
		{
			if (rowIndex < 1)
			{
				return;
			}
			if (rowIndex < this.topRow)
			{
				this.topRow = rowIndex;
			}
			while (this.topRow < rowIndex && this.RowTop(rowIndex) + this.RowHeights[rowIndex] > this.ClientSize.Height)
			{
				this.topRow++;
			}
			this.Repaint();
		}

		#endregion

		#region Editing

		/// <summary>
		/// Commits the text being edited to its cell.
		/// </summary>
		public void EndEdit()
		{
			if (this.editRow < 0)
			{
				return;
			}
			int row = this.editRow;
			this.editRow = -1;
			this[row, this.editCol].Text = this.editor.Text;
			this.HideEditor();
		}

		/// <summary>
		/// Opens the editor on the current cell unless it is read-only; typed is added to its text.
		/// </summary>
		private void BeginEdit(string typed)
		{
			int row = this.currentCell.RowIndex;
			int col = this.currentCell.ColIndex;
			if (row < 1 || col < 1 || row > this.rowCount || col > this.colCount || this[row, col].ReadOnly)
			{
				return;
			}
			this.editRow = row;
			this.editCol = col;
			this.editor.Bounds = new Rectangle(this.ColLeft(col), this.RowTop(row), this.model.ColWidths[col],
				this.RowHeights[row]);
			this.editor.Text = this[row, col].Text + typed;
			this.editor.Visible = true;
			this.editor.Focus();
			this.editor.SelectionStart = this.editor.Text.Length;
		}

		private void HideEditor()
		{
			bool hadFocus = this.editor.Focused;
			this.editor.Visible = false;
			if (hadFocus)
			{
				this.Focus();
			}
		}

		private void OnEditorKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				this.EndEdit();
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Escape)
			{
				this.editRow = -1;
				this.HideEditor();
				e.Handled = true;
			}
		}

		private void OnEditorLeave(object sender, EventArgs e)
		{
			this.EndEdit();
		}

		#endregion

		#region Mouse and keys

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			this.Focus();
			for (int row = this.topRow; row <= this.rowCount; row++)
			{
				int top = this.RowTop(row);
				if (e.Y >= top && e.Y < top + this.RowHeights[row])
				{
					for (int col = 1; col <= this.colCount; col++)
					{
						int left = this.ColLeft(col);
						if (e.X >= left && e.X < left + this.model.ColWidths[col])
						{
							if (this.currentCell.RowIndex == row && this.currentCell.ColIndex == col)
							{
								this.BeginEdit(string.Empty);
							}
							else
							{
								this.currentCell.MoveTo(row, col);
							}
							return;
						}
					}
				}
			}
		}

		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Up:
				case Keys.Down:
				case Keys.Left:
				case Keys.Right:
					return true;
			}
			return base.IsInputKey(keyData);
		}

		/// <summary>
		/// Only the arrow keys move the current cell here, and F2 opens the editor. Syncfusion also
		/// handles keys such as Page Up, Page Down, Home and End, and handles Enter as
		/// EnterKeyBehavior sets; those keys do nothing in this stub.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			int row = Math.Max(this.currentCell.RowIndex, 1);
			int col = Math.Max(this.currentCell.ColIndex, 1);
			switch (e.KeyCode)
			{
				case Keys.Up:
					row--;
					break;
				case Keys.Down:
					row++;
					break;
				case Keys.Left:
					col--;
					break;
				case Keys.Right:
					col++;
					break;
				case Keys.F2:
					this.BeginEdit(string.Empty);
					return;
				default:
					return;
			}
			if (row >= 1 && row <= this.rowCount && col >= 1 && col <= this.colCount)
			{
				this.currentCell.MoveTo(row, col);
			}
			e.Handled = true;
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			if (!char.IsControl(e.KeyChar))
			{
				this.BeginEdit(e.KeyChar.ToString());
				e.Handled = true;
			}
		}

		#endregion

		#region Painting and scrolling

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics graphics = e.Graphics;
			graphics.Clear(this.Properties.BackgroundColor);
			int y = 0;
			for (int row = 0; row <= this.rowCount && y < this.ClientSize.Height; row = row == 0 ? this.topRow : row + 1)
			{
				int height = this.RowHeights[row];
				int x = 0;
				for (int col = 0; col <= this.colCount; col++)
				{
					int width = this.model.ColWidths[col];
					if (width > 0)
					{
						this.PaintCell(graphics, row, col, new Rectangle(x, y, width, height));
					}
					x += width;
				}
				y += height;
			}
			if (this.BorderStyle != BorderStyle.None)
			{
				ControlPaint.DrawBorder(graphics, this.ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
			}
		}

		/// <summary>
		/// The PrepareViewStyleInfo handlers may change the style before the cell is painted.
		/// </summary>
		private void PaintCell(Graphics graphics, int row, int col, Rectangle bounds)
		{
			GridStyleInfo style = this.ViewStyle(row, col);
			if (this.PrepareViewStyleInfo != null)
			{
				this.PrepareViewStyleInfo(this, new GridPrepareViewStyleInfoEventArgs(row, col, style));
			}
			bool header = row == 0 || style.BaseStyle == "Header";
			using (SolidBrush back = new SolidBrush(style.Interior.BackColor))
			using (Pen line = new Pen(header ? SystemColors.ControlDark : this.Properties.GridLineColor))
			using (SolidBrush fore = new SolidBrush(style.TextColor))
			using (StringFormat format = new StringFormat())
			using (Font bold = new Font(this.Font, FontStyle.Bold))
			{
				graphics.FillRectangle(back, bounds);
				graphics.DrawLine(line, bounds.Right - 1, bounds.Top, bounds.Right - 1, bounds.Bottom - 1);
				graphics.DrawLine(line, bounds.Left, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);
				format.LineAlignment = StringAlignment.Center;
				format.Trimming = StringTrimming.EllipsisCharacter;
				graphics.DrawString(style.Text, style.Font.Bold || header ? bold : this.Font, fore, new RectangleF(bounds.X + 3, bounds.Y, bounds.Width - 6, bounds.Height), format);
			}
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			this.Repaint();
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			this.Repaint();
		}

		private int RowTop(int rowIndex)
		{
			int y = this.RowHeights[0];
			for (int row = this.topRow; row < rowIndex; row++)
			{
				y += this.RowHeights[row];
			}
			return rowIndex == 0 ? 0 : y;
		}

		private int ColLeft(int colIndex)
		{
			return this.model.ColWidths.GetTotal(0, colIndex - 1);
		}

		/// <summary>
		/// Repaints on the control's own thread; cells may be changed from any thread.
		/// </summary>
		private void Repaint()
		{
			if (!this.IsHandleCreated || this.updateCount > 0)
			{
				return;
			}
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new MethodInvoker(this.Repaint));
				return;
			}
			int total = this.RowHeights[0];
			for (int row = 1; row <= this.rowCount; row++)
			{
				total += this.RowHeights[row];
			}
			bool scroll = this.VScrollBehavior == GridScrollbarMode.Enabled && total > this.ClientSize.Height;
			int rowsShown = Math.Max(1, (this.ClientSize.Height - this.RowHeights[0]) / this.DefaultRowHeight);
			this.topRow = scroll ? Math.Max(1, Math.Min(this.topRow, this.rowCount - rowsShown + 1)) : 1;
			if (scroll)
			{
				this.vScrollBar.Minimum = 1;
				this.vScrollBar.Maximum = this.rowCount;
				this.vScrollBar.LargeChange = rowsShown;
				this.vScrollBar.Value = this.topRow;
			}
			this.vScrollBar.Visible = scroll;
			this.Invalidate();
		}

		private void OnScroll(object sender, EventArgs e)
		{
			if (this.topRow != this.vScrollBar.Value)
			{
				this.topRow = this.vScrollBar.Value;
				this.Invalidate();
			}
		}

		#endregion
	}

	public class GridControl : GridControlBase
	{
	}
}
