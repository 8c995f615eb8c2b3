/*
 * Lists installed options in a read-only grid, gathered from three registry places under
 * HKEY_LOCAL_MACHINE: an Options key with one subkey per option, Windows uninstall entries tagged
 * with an option marker value, and a semicolon-separated support value. Each hit becomes a
 * DataForInstalledOptionGrid in arrayListAllOptions, whose order gives the grid rows from row 1
 * on. Uninstalling needs a fixed call order: SearchIndex sets optionIndex from the current row,
 * UninstallPathExists stores that option's path, and StartUninstall calls the option DLL with it.
 * Options whose uninstall has been prepared are remembered by name plus version, so RefreshGrid
 * and language changes keep showing them as prepared.
 */
namespace BelneVel.InstallTech
{
	using System;

	using System.IO;
	using System.Collections;
	using System.Runtime.InteropServices;
	using Syncfusion.Windows.Forms.Grid;
	using Syncfusion.Windows.Forms;
	using Microsoft.Win32;

	public class InstalledOpt : ListViewBase
	{
		private string state;
		internal ArrayListAllOptions arrayListAllOptions;
		private string selectedOption;
		private int optionIndex;
		private string uninstRegPath;

		/// <summary>
		/// Keys of options whose uninstall was prepared, stored as name plus version. The list is
		/// created on the first save and kept across RefreshGrid, so rebuilt rows still show the
		/// prepared state.
		/// </summary>
		ArrayList alAllPreparedOpt;

		DataForInstalledOptionGrid dataForInstalledOptionGrid;

		/// <summary>
		/// Data columns start at 1, and row 0 holds the headers written by OnLanguageChanged.
		/// </summary>
		int colNrCellName	 = 1;
		int colNrCellVersion = 2;
		int colNrState		 = 3;

		//
		// Aufruf der kit.dll-Methode
		// int action   - Uninst (2)
		//
		[DllImport("kit.dll")]
		public static extern int CallOptionDll( string dll, int action, char[] newKrc, char[] oldkrc);

		public InstalledOpt()
		{
			InitializeComponent();
			CreateGrid();
		}
		

		private void CreateGrid()
		{
			// Painting is suspended while rows are collected and written, and resumed by
			// EndUpdate.
			base.BeginUpdate(BeginUpdateOptions.InvalidateAndScroll | BeginUpdateOptions.SmartPaint);

			this.allColumns = new string[]{"Name","Version","State"};

			this.arrayListAllOptions = new ArrayListAllOptions();

			// Must run before AddColumnsAndRows, which sizes the grid from the collected count.
			this.SearchInstalledOptions();

			this.AddColumnsAndRows();
			this.AddItems();
			base.EndUpdate();
		}

		private void SearchInstalledOptions()
		{
			this.state = LanguageHelper.GetLanguageString("Installed");

			// search in Landalia registry path
			this.SearchLandaliaOptions("SOFTWARE\\LANDALIA Roboter GmbH\\Options\\");

			// search in Windows registry path(external products)
			this.SearchExternalOptions("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall");

			// search in Windows registry path(support)
			this.SearchSecurityUpdates("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion");
		}

		private void SearchSecurityUpdates(string winRegPath)
		{
			RegistryKey winRegKey = this.OpenRegistryKey(winRegPath);
			if(winRegKey != null)
			{
				string value = (string)winRegKey.GetValue("LANDALIA_SUP");
				if(value != null)
				{
					// The value has the form name;version, so Foo;1.2 gives name Foo and version
					// 1.2. Without a semicolon the version stays empty, and any parts after the
					// second are ignored.
					string[] afterSplit = value.Split(';');
					string fileName = afterSplit[0];
					string version = string.Empty;
					if(afterSplit.Length > 1)
					{
						version = afterSplit[1];
					}

					// Wenn ein Security Update installiert wird, welches von einer
					// installierten Software nicht unterstützt wird, muss bei der Uninstintallation
					// trotzdem angezeigt werden welche Supports installiert wurden
					bool isOptionAvailable = arrayListAllOptions.CheckIfOptionIsAvailable(fileName);
					// The support entry from LANDALIA_SUP is added only if no option of that name
					// was already listed, which avoids duplicate rows.
					if(!isOptionAvailable)
					{
						this.Fill(fileName, state, version, false, string.Empty);
					}
				}

				winRegKey.Close();
			}
		}

		private void SearchLandaliaOptions(string regPath)
		{
			RegistryKey regKey = this.OpenRegistryKey(regPath);
			if( regKey != null )
			{
				string[] subKeys = regKey.GetSubKeyNames();

				foreach(string subKey in subKeys)
				{
					// Each subkey is opened by its full path; entries without a Name value are
					// skipped but still closed.
					RegistryKey newKey = this.OpenRegistryKey(regPath + subKey);

					string name = (string)newKey.GetValue("Name");
					if( name != null )
					{
						string version = string.Empty;
						if(newKey.GetValue("Version")!=null)
						{			
							version = (string)newKey.GetValue("Version");
						}

						// The uninstall path comes from the DLL value, and only when
						// UninstallCheck allows removal; otherwise it stays empty.
						bool uninst = this.UninstallCheck(newKey);

						string uninstPath = string.Empty;

						if(uninst)
						{
							if(newKey.GetValue("DLL")!=null)
							{
								uninstPath = (string)newKey.GetValue("DLL");
							}
						}

						// send Name...
						this.Fill( name, state, version, uninst, uninstPath );
					}
					newKey.Close();
				}
				regKey.Close();
			}
		}

		private void SearchExternalOptions(string regPath)
		{
			RegistryKey regKey = OpenRegistryKey(regPath);
			if( regKey != null )
			{
				string[] subKeys = regKey.GetSubKeyNames();
				
				foreach(string subKey in subKeys)
				{
					// Path.Combine joins the registry path parts with a backslash.
					string tempRegPath = Path.Combine(regPath,subKey);
					RegistryKey newRegKey = OpenRegistryKey(tempRegPath);

					// Only uninstall entries tagged with a LandaliaOption value are listed. Here
					// the uninstall path is the entry's UninstallString.
					string landaliaOption = (string)newRegKey.GetValue("LandaliaOption");
					if( landaliaOption != null )
					{
						// Versionsnummer
						string version = (string)newRegKey.GetValue("DisplayVersion");

						// Name auslesen
						string name = (string)newRegKey.GetValue("Name");

						if(version == null)
						{
							version = string.Empty;
						}

						bool uninst = this.UninstallCheck(newRegKey);

						string uninstPath = string.Empty;

						if(uninst)
						{
							if(newRegKey.GetValue("UninstallString")!=null)
							{
								uninstPath = (string)newRegKey.GetValue("UninstallString");
							}
						}

						// Namen, Versionsnummer und Pfad senden ...
						this.Fill( name, state, version, uninst, uninstPath );
					}
					newRegKey.Close();
				}
				regKey.Close();
			}
		}

		private bool UninstallCheck(RegistryKey regKey)
		{
			bool result = true;

			// zugehörige Option' kann nur deinstalliert werden, wenn kein Noremove angegeben ist
			// --> aber alle Einträge bleiben in 'List Installed Options'
			if ( regKey.GetValue("Noremove") != null )
			{
				// The value is cast to int, so Noremove is read as a DWORD. A value of 1 blocks
				// uninstall, while any other number or a missing value allows it.
				int check = (int)regKey.GetValue("Noremove");
				if ( check == 1 )
				{
					result = false;
				}
				else
				{
					result = true;
				}
			}

			return result;
		}

		private void Fill(string name, string state, string version, bool uninst, string uninstPath)
		{
			// A new object is created for each call; the field only ever holds the last one added.
			dataForInstalledOptionGrid = new DataForInstalledOptionGrid();

			dataForInstalledOptionGrid.FileName = name;
			// The stored state is the translated "Installed" text of the field; the state
			// parameter is not used.
			dataForInstalledOptionGrid.State = this.state;
			dataForInstalledOptionGrid.Version = version;
			dataForInstalledOptionGrid.Uninst = uninst;
			dataForInstalledOptionGrid.UninstPath = uninstPath;

			this.arrayListAllOptions.Add(dataForInstalledOptionGrid);
		}

		private RegistryKey OpenRegistryKey(string path)
		{
			return Microsoft.Win32.Registry.LocalMachine.OpenSubKey(path);
		}

		protected override void AddColumnsAndRows()
		{
			base.AddColumnsAndRows();
			// One grid row per collected option; the header row is not counted here.
			grid.RowCount = this.arrayListAllOptions.Count();
		}

		protected override void AddItems()
		{
			int loopIndex = this.arrayListAllOptions.Count();

			if(loopIndex > 0)
			{
				this.AddOptions(loopIndex);
			}
			base.AddItems();
		}

		private void AddOptions(int loopIndex)
		{
			for (int counter = 0; counter < loopIndex; counter++)
			{
				DataForInstalledOptionGrid newOption = this.arrayListAllOptions[counter];

				string optionName = newOption.FileName;
				string version = newOption.Version;
				// Builds the same name-plus-version key as SaveGridValues, so Foo and 1.2 give
				// Foo1.2.
				string key = optionName + version;
				
				// List index counter maps to grid row counter + 1.
				grid[counter+1,colNrCellName].Text = optionName;
				grid[counter+1,colNrCellVersion].Text = version;

				if(CompareGridValues(key))
				{
					grid[counter+1,colNrState].Text = LanguageHelper.GetLanguageString("DeinstallPrepared");
				}
				else
				{	
					grid[counter+1,colNrState].Text = LanguageHelper.GetLanguageString("Installed");
				}
			}
		}


		public override void SetFocusToControl()
		{
			base.SetFocusToControl ();
		}

		private void InitializeComponent()
		{
			GridStyleInfo1.ReadOnly = true;
		}



		internal void SearchIndex()
		{
			// Finds the first option with the name shown in the current row; if none matches,
			// optionIndex keeps its previous value.
			int row = base.grid.CurrentCell.RowIndex;
			this.selectedOption = base.grid[row, colNrCellName].Text;

			for(int counter = 0; counter < this.arrayListAllOptions.Count(); counter++)
			{
				if(this.arrayListAllOptions[counter].FileName == this.selectedOption)
				{
					this.optionIndex = counter;
					return;
				}
			}
		}

		public bool CheckAllowedToUninstall()
		{
			// Relies on SearchIndex having set optionIndex for the current row; before any search
			// it is 0.
			return this.arrayListAllOptions[optionIndex].Uninst;
		}

		public bool CheckState()
		{
			int row = base.grid.CurrentCell.RowIndex;
			string chosenState = base.grid[row, colNrState].Text;
			// Only rows still showing the translated Installed text pass, so a row marked
			// DeinstallPrepared does not.
			if(chosenState != this.state)
			{
				return false;
			}
			return true;
		}

		public bool UninstallPathExists()
		{
			this.uninstRegPath = this.arrayListAllOptions[optionIndex].UninstPath;
			// File.Exists answers false for the empty path of an option without a DLL value, where
			// FileInfo throws.
			if (File.Exists(uninstRegPath))
			{
				return true;
			}
			return false;
		}

		public void StartUninstall()
		{
			// Both values are taken before the DLL call and compared after it, so the outcome is
			// judged by what the call changed.
			int gridState = CheckRegEntries();
			int regState = CheckRunOnce();

			string extension = Path.GetExtension(uninstRegPath);

			int result = -1;

			// Only paths ending in .dll, in any letter case, are run; for other paths result stays
			// -1 and nothing changes.
			if(extension.ToLower() == ".dll")
			{
				result = CallOptionDll( this.uninstRegPath, 2, null, null);
			}

			if(result >= 0)
			{
				// A drop in the CheckRegEntries value means an entry went away, so the whole grid
				// is rebuilt. Otherwise, a rise in the CheckRunOnce value marks the current row as
				// prepared and remembers it.
				if(gridState > CheckRegEntries())
				{
					RefreshGrid();
				}
				else
				{
					if(regState < CheckRunOnce())
					{
						grid[grid.CurrentCell.RowIndex,colNrState].Text = LanguageHelper.GetLanguageString("DeinstallPrepared");
						this.SaveGridValues(grid.CurrentCell.RowIndex);
					}
				}
			}
		}

		public void SaveGridValues(int row)
		{
			if(alAllPreparedOpt == null)
			{
				alAllPreparedOpt = new ArrayList();
			}
			string name = grid[row, colNrCellName].Text.Trim();
			string version = grid[row, colNrCellVersion].Text.Trim();
			string key = name + version;
			// Duplicates are allowed, since CompareGridValues only asks whether the key is
			// present.
			alAllPreparedOpt.Add(key);
		}

		public bool CompareGridValues(string key)
		{
			if(alAllPreparedOpt != null)
			{
				return alAllPreparedOpt.Contains(key);
			}
			return false;
		}

		public void RefreshGrid()
		{
			// Clearing and rebuilding rereads the registry into a new arrayListAllOptions, while
			// alAllPreparedOpt survives, so prepared rows are marked again.
			base.Clear(true);
			this.CreateGrid();
		}
		
		protected override string GetLanguageString(string keyString)
		{
			return base.GetLanguageString (keyString);
		}

		public void OnLanguageChanged()
		{
			for(int index = 0; index < this.allColumns.Length; index++)
			{
				// Writes header row 0, columns 1 to 3, translated from the keys in allColumns.
				this.grid[0,index+1].Text = this.GetLanguageString(this.allColumns[index]);
			}

			// Rewrites every row so that the state texts pick up the new language; CheckState
			// compares with the new text too.
			this.state = LanguageHelper.GetLanguageString("Installed");
			this.AddOptions(this.arrayListAllOptions.Count());
		}
	}
}
