/*
 * Shows the option paths from Config.Instance in an editable one-column grid and writes the edits
 * back. Paths fill the first rows, followed by four blank rows for new entries, a caption row, the
 * KRC update path row and a help row. RefreshDataSet copies cells into Config.Instance and blanks
 * them, while RefreshGrid rebuilds everything from Config.Instance, so edits not copied back first
 * are lost.
 */
using System;
using System.Drawing;
using System.Resources;
using Microsoft.Win32;

using Syncfusion.Windows.Forms.Grid;

namespace BelneVel.InstallTech
{
	/// <summary>
	/// The editable list of option paths and the KRC update path
	/// </summary>
	public class ConfigPaths : ListViewBase
	{
		int allRows;
		int rowNrKrcUpd;

		int colNrCellPath = 1;
		
		public ConfigPaths()
		{
			InitializeComponent();
			CreateGrid();
		}

		private void CreateGrid()
		{
			this.BeginUpdate(Syncfusion.Windows.Forms.BeginUpdateOptions.BeginUpdateColWidths 
				| Syncfusion.Windows.Forms.BeginUpdateOptions.BeginUpdateRowHeights 
				| Syncfusion.Windows.Forms.BeginUpdateOptions.BeginUpdateSelections);
			allColumns = new string[] {"AvailPaths"};
			AddColumnsAndRows();
			AddItems();
			this.EndUpdate();
		}

		protected override void AddColumnsAndRows()
		{
			base.AddColumnsAndRows();

			AddSpecialRows();
		}
		
		//Grid
		private void AddSpecialRows()
		{
			// all cells and parts of the machine
			allRows = 0;
			if (Config.Instance.AllOptionPaths != null)
				allRows = Config.Instance.AllOptionPaths.Count;

			// Example: 3 paths give RowCount 10 and rowNrKrcUpd 9, so rows 1-3 hold paths, rows
			// 4-7 are blank, row 8 is the caption and row 10 is the help row.
			grid.RowCount = allRows + 7;

			rowNrKrcUpd = grid.RowCount-1;
		}
		
		//Grid
		protected override void AddItems()
		{
			if (allRows != 0)
			{
				int cRow = 1;
				foreach (string fPath in Config.Instance.AllOptionPaths)
				{
					grid[cRow, colNrCellPath].Text = fPath;
					cRow ++;
				}
			}
			AddSpecialItems();
		}
		
		//Grid
		private void AddSpecialItems()
		{
		  // Path (cell + machine)
		  grid[rowNrKrcUpd - 1, colNrCellPath].BaseStyle = "Header";
		  grid[rowNrKrcUpd - 1, colNrCellPath].Text = GetLanguageString("lblCaptionKrcUpd");
		  this.Model.RowHeights[rowNrKrcUpd - 1] = 20;
		  grid[rowNrKrcUpd, colNrCellPath].Text = Config.Instance.KrcUpdPath;
		  //Empty Rows
		  grid[rowNrKrcUpd + 1, colNrCellPath].BaseStyle = "Header";
		  // Only if more than 25 pixels remain below the KRC path row does the help row take them
		  // all, show its text and turn vertical scrolling off; otherwise scrolling stays on.
		  int newRowHeight = grid.Size.Height - (rowNrKrcUpd + 1) * this.DefaultRowHeight;
		  if (newRowHeight > 25)
		  {
			grid[rowNrKrcUpd + 1, colNrCellPath].Text = GetLanguageString("HelpNetworkPath");
		    this.Model.RowHeights[grid.RowCount] = newRowHeight;
		    this.VScroll = false;
		    grid.VScrollBar.Enabled = false;
		    this.VScrollBehavior = GridScrollbarMode.Disabled;
			}
			else
			{
				this.VScroll = true;
				grid.VScrollBar.Enabled = true;
				this.VScrollBehavior = GridScrollbarMode.Enabled;
			}
		}

		//Grid
		public override void SetFocusToControl()
		{
			base.SetFocusToControl();
		}

		private void InitializeComponent()
		{
			this.GridStyleInfo1.ReadOnly = false;
		}

		#region DataSet
		public void RefreshDataSet()
		{
			Config.Instance.AllOptionPaths.Clear();
			// Stops before the caption row, so both the path rows and the blank entry rows are
			// read. Whitespace-only cells are dropped, while kept paths are stored untrimmed.
			for (int cRow = 1; cRow < rowNrKrcUpd - 1; cRow++)
			{
				string path = grid[cRow, colNrCellPath].Text;
				grid[cRow, colNrCellPath].Text = "";
				if (path.Trim().Length!=0)
				{
					Config.Instance.AllOptionPaths.Add(path);
				}
			}
			Config.Instance.KrcUpdPath = grid[rowNrKrcUpd, colNrCellPath].Text;
		}

		public void RefreshGrid()
		{
			this.BeginUpdate(Syncfusion.Windows.Forms.BeginUpdateOptions.BeginUpdateColWidths
				| Syncfusion.Windows.Forms.BeginUpdateOptions.BeginUpdateRowHeights 
				| Syncfusion.Windows.Forms.BeginUpdateOptions.BeginUpdateSelections);
			// The special rows shift when the path count changes, so their header styles and
			// heights are reset before the clear; otherwise they would remain on rows that now
			// hold paths.
			grid[rowNrKrcUpd - 1, colNrCellPath].BaseStyle = "Standard";
			grid[rowNrKrcUpd - 1, colNrCellPath].Text = "";
			this.Model.RowHeights[rowNrKrcUpd - 1] = this.DefaultRowHeight;
			grid[rowNrKrcUpd, colNrCellPath].Text = "";
			grid[rowNrKrcUpd + 1, colNrCellPath].BaseStyle = "Standard";
			grid[rowNrKrcUpd + 1, colNrCellPath].Text = "";
			this.Model.RowHeights[grid.RowCount] = this.DefaultRowHeight;
			grid.Clear(true);
			AddSpecialRows();
			AddItems();
			this.EndUpdate();
		}

		protected override string GetLanguageString(string keyString) 
		{
			return base.GetLanguageString(keyString);
		}
			#endregion

		public void OnLanguageChanged()
		{
			for (int cCol = 0; cCol < allColumns.Length; cCol++)
			{
				grid[0, cCol+1].Text = GetLanguageString(allColumns[cCol]);
			}
			this.AddSpecialItems();
		}

		#region Permission to change paths

			internal int CurrentRow
			{
				get { return grid.CurrentCell.RowIndex; }
			}

			internal string CurrentPath
			{
				get 
				{
					string retval = string.Empty;
					if (this.CurrentCell.RowIndex > 0)
					{
						retval = (grid[this.CurrentCell.RowIndex, colNrCellPath].Text).Trim();
					}
					return retval;
				}
			}

			internal void AddNewPath(int currRow, string newPath)
			{
				// Row 0 is the column header, and blank paths are ignored; the new text replaces
				// whatever the row held.
				if (currRow > 0 && newPath.Trim().Length != 0)
				{
					if (grid.ColCount > 0 && grid.RowCount > 0)
					{
						grid[currRow, colNrCellPath].Text = newPath;
						grid.CurrentCell.MoveTo(currRow, colNrCellPath);
						grid.Select();
					}
				}
			}
		#endregion
	}
}
