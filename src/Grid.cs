/*
 * Configures a Syncfusion grid with the shared look for the installer's lists. It registers the
 * "Header" and "Column Header" base styles, makes text-box cells the table default, hides column 0
 * and stretches the last column to the right edge. Its handlers colour the current cell's row with
 * the system highlight colours and repaint rows as the current cell moves.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;

using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Drawing;

namespace BelneVel.InstallTech
{
	/// <summary>
	/// LANDALIA-specific Grid
	/// </summary>
	public class Grid : GridControl
    {
		private System.ComponentModel.IContainer components = null;

		private GridStyleInfo gridStyleInfo1;    // must be disposable because we add it into the Styles registry
		private GridBaseStyle gridBaseStyle1;    // these styles will be disposed by the base core
		private GridBaseStyle gridBaseStyle2;

		#region Properties
		public GridStyleInfo GridStyleInfo1
		{
			get { return this.gridStyleInfo1; }
			set { this.gridStyleInfo1 = value; }
		}
		#endregion

		#region Constructor and initialization
		public Grid()
		{
			this.InitializeComponent();
			components = new System.ComponentModel.Container();
		}

		private void InitializeComponent()
		{			
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();

			#region GridBaseStyles

			this.gridBaseStyle1 = new Syncfusion.Windows.Forms.Grid.GridBaseStyle();
			Syncfusion.Windows.Forms.Grid.GridStyleInfo gridStyleInfo_gb1 = new Syncfusion.Windows.Forms.Grid.GridStyleInfo();
			Syncfusion.Windows.Forms.Grid.GridBorder gridBorder1_gb1 = new Syncfusion.Windows.Forms.Grid.GridBorder(Syncfusion.Windows.Forms.Grid.GridBorderStyle.Flat, System.Drawing.SystemColors.ControlDark);
			gridStyleInfo_gb1.Borders.Bottom = gridBorder1_gb1;
			gridStyleInfo_gb1.Borders.Right = gridBorder1_gb1;
			gridStyleInfo_gb1.Borders.Top = gridBorder1_gb1;
			this.gridBaseStyle1.Name = "Header";
			this.gridBaseStyle1.StyleInfo.CellType = "Static";
			this.gridBaseStyle1.StyleInfo.Borders.All = new Syncfusion.Windows.Forms.Grid.GridBorder(Syncfusion.Windows.Forms.Grid.GridBorderStyle.Solid);
			this.gridBaseStyle1.StyleInfo.Font.Bold = false;
			this.gridBaseStyle1.StyleInfo.ReadOnly = true;
			this.gridBaseStyle1.StyleInfo.Enabled = false;
			this.gridBaseStyle1.StyleInfo.Font.Facename = "Microsoft Sans Serif";
			this.gridBaseStyle1.StyleInfo.Interior = new Syncfusion.Drawing.BrushInfo(System.Drawing.SystemColors.Control);
			this.gridBaseStyle1.StyleInfo.HorizontalAlignment = Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Left;
			this.gridBaseStyle1.StyleInfo.VerticalAlignment = Syncfusion.Windows.Forms.Grid.GridVerticalAlignment.Middle;
			((Syncfusion.Styles.StyleInfoBase)(this.gridBaseStyle1.StyleInfo)).ModifyStyle(gridStyleInfo_gb1, Syncfusion.Styles.StyleModifyType.Override);
			this.gridBaseStyle2 = new Syncfusion.Windows.Forms.Grid.GridBaseStyle();
			Syncfusion.Windows.Forms.Grid.GridStyleInfo gridStyleInfo_st2 = new Syncfusion.Windows.Forms.Grid.GridStyleInfo();
			Syncfusion.Windows.Forms.Grid.GridBorder gridBorder1_st2 = new Syncfusion.Windows.Forms.Grid.GridBorder(Syncfusion.Windows.Forms.Grid.GridBorderStyle.Flat, System.Drawing.SystemColors.ControlDark);
			gridStyleInfo_st2.Borders.Bottom = gridBorder1_st2;
			gridStyleInfo_st2.Borders.Right = gridBorder1_st2;
			this.gridBaseStyle2.Name = "Column Header";
			this.gridBaseStyle2.StyleInfo.CellType = "Static";
			this.gridBaseStyle2.StyleInfo.Borders.All = new Syncfusion.Windows.Forms.Grid.GridBorder(Syncfusion.Windows.Forms.Grid.GridBorderStyle.Solid);
			this.gridBaseStyle2.StyleInfo.Font.Bold = false;
			this.gridBaseStyle2.StyleInfo.ReadOnly = true;
			this.gridBaseStyle2.StyleInfo.Font.Facename = "Microsoft Sans Serif";
			this.gridBaseStyle2.StyleInfo.Interior = new Syncfusion.Drawing.BrushInfo(System.Drawing.SystemColors.Control);
			this.gridBaseStyle2.StyleInfo.HorizontalAlignment = Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Left;
			this.gridBaseStyle2.StyleInfo.VerticalAlignment = Syncfusion.Windows.Forms.Grid.GridVerticalAlignment.Middle;
			((Syncfusion.Styles.StyleInfoBase)(this.gridBaseStyle2.StyleInfo)).ModifyStyle(gridStyleInfo_st2, Syncfusion.Styles.StyleModifyType.Override);
			this.BaseStylesMap.AddRange(new Syncfusion.Windows.Forms.Grid.GridBaseStyle[] {this.gridBaseStyle1, this.gridBaseStyle2});

			#endregion

			#region Core Features prop.
			
			this.AllowSelection = Syncfusion.Windows.Forms.Grid.GridSelectionFlags.None;
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.HorizontalThumbTrack = true;
			this.RefreshCurrentCellBehavior = Syncfusion.Windows.Forms.Grid.GridRefreshCurrentCellBehavior.RefreshRow;
			this.Properties.GridLineColor = System.Drawing.Color.FromArgb(((System.Byte)(57)), ((System.Byte)(73)), ((System.Byte)(122)));

			#endregion

			#region Controller Options Prop.

			this.ControllerOptions = Syncfusion.Windows.Forms.Grid.GridControllerOptions.ClickCells | Syncfusion.Windows.Forms.Grid.GridControllerOptions.ResizeCells | Syncfusion.Windows.Forms.Grid.GridControllerOptions.DragColumnHeader;
			this.DefaultGridBorderStyle = Syncfusion.Windows.Forms.Grid.GridBorderStyle.Flat;
			this.EnterKeyBehavior = Syncfusion.Windows.Forms.Grid.GridDirectionType.None;
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			this.ThemesEnabled = true;
			this.ShowCurrentCellBorderBehavior = Syncfusion.Windows.Forms.Grid.GridShowCurrentCellBorder.GrayWhenLostFocus;

			#endregion

			#region gridStyleInfo1
			this.gridStyleInfo1 = new Syncfusion.Windows.Forms.Grid.GridStyleInfo();
			this.gridStyleInfo1.BaseStyle = "Standard";
			this.gridStyleInfo1.Font.Bold = false;
			this.gridStyleInfo1.Font.Facename = "Microsoft Sans Serif";
			this.gridStyleInfo1.Font.Italic = false;
			this.gridStyleInfo1.Font.Size = 8F;
			this.gridStyleInfo1.VerticalAlignment = Syncfusion.Windows.Forms.Grid.GridVerticalAlignment.Middle;
			this.gridStyleInfo1.CellType = "OriginalTextBox";
			this.TableStyle = this.gridStyleInfo1;
			#endregion

			#region EventHandlers
			this.ResizingColumns += new Syncfusion.Windows.Forms.Grid.GridResizingColumnsEventHandler(this.grid_ResizingColumns);
			this.Model.QueryColWidth += new Syncfusion.Windows.Forms.Grid.GridRowColSizeEventHandler(this.grid_QueryColWidth);
			this.PrepareViewStyleInfo += new Syncfusion.Windows.Forms.Grid.GridPrepareViewStyleInfoEventHandler(this.gridControl_PrepareViewStyleInfo);
			this.CurrentCellDeactivated += new Syncfusion.Windows.Forms.Grid.GridCurrentCellDeactivatedEventHandler(this.gridControl_CurrentCellDeactivated);
			this.CurrentCellActivated += new System.EventHandler(this.gridControl_CurrentCellActivated);
			#endregion

			((System.ComponentModel.ISupportInitialize)(this)).EndInit();

			#region Additional grid settings

			this.Dock = System.Windows.Forms.DockStyle.Fill;

			this.Model.Properties.BackgroundColor = SystemColors.Control;
			this.Model.Properties.GridLineColor = SystemColors.Control;
			this.Model.Properties.FixedLinesColor = SystemColors.Control;
			this.Model.Cols.Hidden[0] = true;
			this.RowHeights[0] = 18;
			#endregion
		}
		#endregion	

		#region Hilighting of selected cell
		//---------------
		// Enable cell hilighting (disabled by Syncfusion) when Grid is not focused
		// The presence/absence of selectioin is stored in CurrentCell.MoveFromActiveState
		private void gridControl_CurrentCellDeactivated(object sender, GridCurrentCellDeactivatedEventArgs e)
		{
			// InitializeComponent sets RefreshRow, so these two handlers act only if that
			// behaviour is changed later; a move within the same row needs no repaint and is
			// skipped.
			if (this.RefreshCurrentCellBehavior == GridRefreshCurrentCellBehavior.RefreshRow)	return;

			GridCurrentCell currentCell = this.CurrentCell;

			if (!(currentCell.IsInMoveTo && currentCell.MoveToRowIndex == currentCell.MoveFromRowIndex))
			{
				this.RefreshRange(GridRangeInfo.Row(e.RowIndex), GridRangeOptions.MergeAllSpannedCells);
			}
		}

		private void gridControl_CurrentCellActivated(object sender, EventArgs e)
		{
			if (this.RefreshCurrentCellBehavior == GridRefreshCurrentCellBehavior.RefreshRow)	return;

			GridCurrentCell currentCell = this.CurrentCell;

			// On activation, a same-row move is skipped only when the cell was already active
			// before, so regaining focus still repaints the row.
			if (!(currentCell.IsInMoveTo && currentCell.MoveToRowIndex == currentCell.MoveFromRowIndex && currentCell.MoveFromActiveState))
			{
				this.RefreshRange(GridRangeInfo.Row(currentCell.RowIndex), GridRangeOptions.MergeAllSpannedCells);
			}
		}
		//---------------
		private void gridControl_PrepareViewStyleInfo(object sender, GridPrepareViewStyleInfoEventArgs e)
		{
			GridCurrentCell cell = this.CurrentCell;
			// Applies to every cell past the header rows and columns in the current cell's row, so
			// the whole row shows as selected.
			if ((e.RowIndex > this.Model.Rows.HeaderCount
				&& e.ColIndex > this.Model.Cols.HeaderCount)
				&& cell.HasCurrentCellAt(e.RowIndex))
			{
				// use standard selection color
				e.Style.Interior = new BrushInfo(SystemColors.Highlight);
				e.Style.TextColor = SystemColors.HighlightText;
			}
		}		
		#endregion

		#region Grid Event handlers

		private void grid_ResizingColumns(object sender, Syncfusion.Windows.Forms.Grid.GridResizingColumnsEventArgs e)
		{
			// Dragging the last column's edge is cancelled because grid_QueryColWidth computes
			// that width.
			if (e.Columns.Right == this.Model.ColCount)
				e.Cancel = true;
		}

		private void grid_QueryColWidth(object sender, Syncfusion.Windows.Forms.Grid.GridRowColSizeEventArgs e)
		{
			if (e.Index == this.Model.ColCount)
			{
				// fill the last column to the right edge of grid
				e.Size = ClientSize.Width - this.Model.ColWidths.GetTotal(1, this.Model.ColCount - 1);
				e.Handled = true;
			}

		}

		#endregion

		#region Keystroke and Mouse handling

		// The base handling lays out the grid on a resize and ends the cell click, column resize
		// and header drag that ControllerOptions allows on the mouse-up.
		protected override void OnResize(EventArgs e) { base.OnResize(e); }
		protected override void OnMouseUp(MouseEventArgs e) { base.OnMouseUp(e); }
		#endregion
	}
}
