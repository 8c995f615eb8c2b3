using System.Windows.Forms;

using Syncfusion.Windows.Forms.Grid;

using Microsoft.Win32;

namespace BelneVel.InstallTech
{
	/// <summary>
	/// Base class for grid-based list controls
	/// </summary>
	public class ListViewBase : Grid
	{
		#region Member variables

		internal Grid grid;

		// default names of columns
		internal string[] allColumns;
		#endregion

		#region Constructor and initialization

		public ListViewBase()
		{
			// The base CreateGrid sets grid to this before any derived constructor body uses it.
			CreateGrid();
		}

		private void CreateGrid()
		{
			AddGridProperties();
		}

		private void AddGridProperties()
		{
			grid = this;
			grid.Dock = DockStyle.Fill;
		}

		/// <summary>
		/// allColumns must be set first. Column 0 is the hidden row header, so column j shows
		/// allColumns[j-1].
		/// </summary>
		protected virtual void AddColumnsAndRows()
		{
			// add column invariant information to the grid
			grid.ColCount = allColumns.Length;

			for (int j = 1; j <= allColumns.Length; j++)
			{
				grid[0, j].Text = GetLanguageString(allColumns[j-1]);
				grid[0, j].Enabled = false;
				grid[0, j].AutoSize = true;
			}
		}

		protected virtual void AddItems()
		{
			this.Model.ColWidths.ResizeToFit(GridRangeInfo.Cells(0, 0, this.RowCount, this.ColCount));
		}

		protected virtual string GetLanguageString(string key)
		{
			return LanguageHelper.GetLanguageString(key);
		}

		public virtual void SetFocusToControl()
		{
			if (grid.ColCount > 0 && grid.RowCount > 0)
			{
				// Moves to the first data cell only when the current row is the header row or
				// there is none.
				if (grid.CurrentCell.RowIndex<1)
				{
					grid.CurrentCell.MoveTo(1, 1);
				}

				grid.Select();
			}
		}

		#endregion

		protected int CheckRegEntries()
		{
			string rsKeyPath = "SOFTWARE\\LANDALIA Roboter GmbH\\Options\\";
			RegistryKey regKey = Registry.LocalMachine.OpenSubKey(rsKeyPath);
			// A missing key counts as zero options.
			if (regKey != null)
			{
				return regKey.SubKeyCount;
			}
			return 0;
		}

		protected int CheckRunOnce()
		{
			string rsKeyPath = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\RunOnce\\";
			// Closed after the count, so that the next count reads what a setup or an option's
			// library wrote meanwhile.
			using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(rsKeyPath))
			{
				return regKey.ValueCount;
			}
		}
	}
}
