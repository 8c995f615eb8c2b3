/*
 * Lists installable option packages from the configured option paths in a read-only grid of name,
 * version and folder. CreateGrid checks each path and its direct subfolders for Setup.exe, reads
 * Version.ini for name and version, and fills one row per package; RefreshGrid repeats the whole
 * build. CheckState must run before InstallPathExists and StartInstallation, because it stores the
 * row and folder they use. Rows whose setup added a RunOnce entry are shown as prepared and
 * remembered by name plus version, so the mark survives a rebuild.
 */
using System;
using System.Collections;
using System.IO;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms;

namespace BelneVel.InstallTech
{
	/// <summary>
	/// Summary description for NewOpt.
	/// </summary>
	public class NewOpt:ListViewBase
	{
		/// <summary>
		/// Grid column indices; row 0 holds the column titles, so list entry i goes to grid row
		/// i+1.
		/// </summary>
		private int colNrCellName = 1;
		private int colNrCellVersion = 2;
		private int colNrCellPath = 3;

		private StringCollection	allDataSetPaths;
		internal ArrayListAllNewOptions arrayListAllNewOptions;				
		/// <summary>
		/// CheckState sets this to the row's folder, and InstallPathExists then extends it to the
		/// Setup.exe path.
		/// </summary>
		private string instPath;
		private int currentRow;
		/// <summary>
		/// Name+version keys of prepared options; created on the first save and never cleared by
		/// CreateGrid.
		/// </summary>
		private ArrayList alAllPreparedOpt;
		private string versionNo;

		public NewOpt()
		{
			InitializeComponent();
			CreateGrid();
		}

		#region CreateGrid
		private void CreateGrid()
		{
			this.BeginUpdate(BeginUpdateOptions.InvalidateAndScroll | BeginUpdateOptions.SynchronizeScrollBars);

			this.allColumns = new string[] {"Name", "Version","Path"};
			arrayListAllNewOptions = new ArrayListAllNewOptions();
			
			SearchAvailableOptions();

			AddColumnsAndRows(); 
			AddItems();
			this.EndUpdate();
		}
		#endregion

		#region SearchAvailableOptions
		private void SearchAvailableOptions()
		{						
			allDataSetPaths = new StringCollection();
		
			if (Config.Instance.AllOptionPaths != null)
			{
				if (Config.Instance.AllOptionPaths.Count != 0)
				{
					foreach (string searchPath in Config.Instance.AllOptionPaths)									
					{
						allDataSetPaths.Add(searchPath);
						CheckAllOptionPaths(searchPath,true);										
					}
				}
			}
		}
		#endregion

		#region CheckAllOptionPaths
		/// <summary>
		/// A folder that contains Setup.exe becomes one option and is not searched further.
		/// Otherwise, when searchInNextDir is true, each direct subfolder is checked once with the
		/// flag false, so the search goes one level deep. Example: P without Setup.exe, with
		/// A\Setup.exe and B\C\Setup.exe beneath it, yields only P\A. Any exception skips that
		/// path.
		/// </summary>
		private void CheckAllOptionPaths(string optionPath, bool searchInNextDir)
		{
			try 
			{
				DirectoryInfo dirInfo = new DirectoryInfo(optionPath);
				if (dirInfo.Exists) 
				{
					FileInfo[] findSetupExe = dirInfo.GetFiles("Setup.exe");
					if (findSetupExe.Length != 0) 
					{
						AddOptionToArrayList(optionPath);
					} 
					else 
					{
						// search the next directories
						if (searchInNextDir) 
						{
							DirectoryInfo[] directories= dirInfo.GetDirectories();	
					
							foreach(DirectoryInfo directory in directories)
							{
								string nextPath = Path.Combine(optionPath, directory.ToString());
								CheckAllOptionPaths(nextPath,false);
							}				
						}
					}
				}
			}
			catch(DirectoryNotFoundException) 
			{
			}
			catch(Exception) 
			{
			}
		}
		#endregion

		#region ReadVersionIni
		private static string ReadInVersionIni(string optionPath, string keyName)
		{
			string iniFilePath = Path.Combine(optionPath, "Version.ini");
			ReadIniFile ini = new ReadIniFile(iniFilePath);
			if(ini.Exists)
			{
				return ini["Version", keyName];
			}
			else 
			{
				return string.Empty;
			}
		}
		#endregion

		#region AddOptionToArrayList
		/// <summary>
		/// The display name comes from the Option key, then from Name, then from the folder's last
		/// path part; a Version.ini with only Name=Foo gives Foo.
		/// </summary>
		private void AddOptionToArrayList(string optionPath)
		{
			versionNo = ReadInVersionIni(optionPath, "Version");
			
			string optionName = ReadInVersionIni(optionPath, "Option");

			if (optionName.Trim().Length == 0)
			{
				optionName = ReadInVersionIni(optionPath, "Name");
			}

			if (optionName.Trim().Length == 0)
			{
				try 
				{
					FileInfo fileInfo = new FileInfo (optionPath);
					optionName = fileInfo.Name;
				}
				catch (NotSupportedException) 
				{
				}
				catch (FileNotFoundException) 
				{
				}
			}

			DataForNewOptionGrid dataNewOpt = new DataForNewOptionGrid();							
			dataNewOpt.FileName = optionName;					
			dataNewOpt.Path = optionPath;
			dataNewOpt.Version = versionNo.Trim();
			
			arrayListAllNewOptions.Add(dataNewOpt);
		}
		#endregion	
	
		protected override void AddColumnsAndRows()
		{
			base.AddColumnsAndRows();
			// One grid row per found option.
			this.grid.RowCount = arrayListAllNewOptions.Count();			
		}

		protected override void AddItems()
		{
			int listCount = arrayListAllNewOptions.Count();
			
			if (listCount > 0)
			{
				AddOptions(listCount);
			}

			base.AddItems();
		}

		/// <summary>
		/// loadIndex is the number of options to write. The path cell shows the localized
		/// InstallPrepared text instead of the folder when the name plus version was saved earlier;
		/// for example, name Foo and version 1.0 match the key Foo1.0.
		/// </summary>
		private void AddOptions(int loopIndex)
		{
			//count of first row is 1
			for (int i = 0; i < loopIndex; i++)
			{
				DataForNewOptionGrid _dataNewOpt = arrayListAllNewOptions[i];
				string _name = _dataNewOpt.FileName;
				string _version = _dataNewOpt.Version;
				string _nameVersion = _name+_version;

				grid[i+1, this.colNrCellName].Text = _name;							
				grid[i+1, this.colNrCellVersion].Text = _version;					

				if (CompareGridValues(_nameVersion))
				{
					grid[i+1, this.colNrCellPath].Text = LanguageHelper.GetLanguageString("InstallPrepared");		
				}
				else 
				{					
					grid[i+1, this.colNrCellPath].Text = _dataNewOpt.Path;		
				}
			}
		}

		#region InitializeComponent
		public override void SetFocusToControl()
		{
			base.SetFocusToControl();
		}

		private void InitializeComponent()
		{
			this.GridStyleInfo1.ReadOnly = true;
		}
		#endregion

		#region CheckState
		/// <summary>
		/// Stores the current row and its path cell, and returns false when that cell shows the
		/// prepared text.
		/// </summary>
		public bool CheckState()
		{
			currentRow = this.grid.CurrentCell.RowIndex;
			instPath = grid[currentRow, this.colNrCellPath].Text;

			if (instPath.Trim() == LanguageHelper.GetLanguageString("InstallPrepared").Trim())
				return false;
			else
				return true;
		}
		#endregion

		#region ...PathExists
		public bool InstallPathExists()
		{
			// Appends Setup.exe to the stored folder; StartInstallation launches this path.
			instPath = Path.Combine(instPath, "Setup.exe");
			FileInfo instExe = new FileInfo(instPath);
		
			if (instExe.Exists) 
			{
				return true;
			} 
			else 
			{
				return false;
			}
		}
		#endregion

		#region StartInstallation
		/// <summary>
		/// Counts with CheckRegEntries and CheckRunOnce, runs the setup and waits for it, then
		/// counts again. The row is marked prepared only on exit code 0 when the first count did
		/// not grow and the RunOnce count did. For example, 5/0 before and 5/1 after marks the row,
		/// while 6/1 after does not.
		/// </summary>
		public void StartInstallation()
		{
			// Versucht zu Checken ob etwas in der RegKey oder der RunOnceKey geschrieben wurde
			int regCount = CheckRegEntries();
			int runOnceCount = CheckRunOnce();
			
			// Checkt ob setup.exe gestartet werden soll
			string fileExt = Path.GetExtension(instPath);
			int exitCode = -1;

			// Only a path ending in .exe, in any letter case, is started; otherwise exitCode stays
			// -1 and nothing is marked.
			if ( fileExt.ToLower() == ".exe") 
			{
				exitCode = StartProcess(instPath);
			}
			 
			if (exitCode == 0) 
			{  //alles OK!
				// Wurde etwas gemacht?
				if (regCount >= CheckRegEntries())
				{
					if (runOnceCount < CheckRunOnce())
					{
						grid[currentRow, this.colNrCellPath].Text = LanguageHelper.GetLanguageString("InstallPrepared");					
						SaveGridValues(currentRow);
					}
				}
			}
		}
		#endregion		

		#region StartProcess
		/// <summary>
		/// Blocks the calling thread until the process exits and returns its exit code; 1 is
		/// returned only if HasExited is false after WaitForExit.
		/// </summary>
		private int StartProcess(string instPath)
		{
			Process ps = new Process();

			ps.StartInfo.FileName = instPath;
			ps.StartInfo.CreateNoWindow = true;
			ps.Start();
			ps.WaitForExit();

			if (ps.HasExited == true)
			{
				int exitCode = ps.ExitCode;
				ps.Close();
				return exitCode;
			}
			else
			{
				return 1;
			}
		}
		#endregion

		#region Save/Compare Gridvalues
		/// <summary>
		/// Stores the row's trimmed name and trimmed version joined together, so rebuilt grids keep
		/// the prepared mark.
		/// </summary>
		public void SaveGridValues(int row)
		{
			if (alAllPreparedOpt == null) 
			{
				alAllPreparedOpt = new ArrayList();
			}

			string _name = grid[row, this.colNrCellName].Text.Trim();
			string _version = grid[row, this.colNrCellVersion].Text.Trim();
			string _nameVersion = _name+_version;
			
			alAllPreparedOpt.Add(_nameVersion);
		}

		public bool CompareGridValues(string key)
		{
			if (alAllPreparedOpt != null)
			{
				return alAllPreparedOpt.Contains(key);
			}
			else 
			{
				return false;
			}
		}
		#endregion

		public void RefreshGrid()
		{
			CreateGrid();
		}

		protected override string GetLanguageString(string keyString)
		{
			return base.GetLanguageString(keyString);
		}

		/// <summary>
		/// Relabels the column titles and rewrites all rows, so the prepared text follows the new
		/// language.
		/// </summary>
		public void OnLanguageChanged()
		{
			for (int i = 0; i < this.allColumns.Length; i++)
			{
				this.grid[0, i+1].Text = GetLanguageString(this.allColumns[i]);
			}
			AddOptions(arrayListAllNewOptions.Count());
		}
	}

	#region arraylist all new Op 
	/// <summary>
	/// Typed wrapper over ArrayList; the indexer throws for any index outside 0 to Count()-1.
	/// </summary>
	internal class ArrayListAllNewOptions
	{
		private ArrayList	al;				// private variable
		
		public ArrayListAllNewOptions()
		{
			al = new ArrayList();
		}

		// Method to add a DataForNewOptionGrid to the Arraylist
		public void Add(DataForNewOptionGrid dataNewOpt)
		{
			al.Add(dataNewOpt);
		}

		// Method to get the number of DataForNewOptionGrid objects in the ArrayList
		public int Count()
		{
			return al.Count;
		}

		//Indexer method
		public DataForNewOptionGrid this[int index]
		{
			get	
			{
				return (DataForNewOptionGrid)al[index];
			}
		}
	}
	#endregion
		
	#region class DataForNewOptionGrid
	internal class DataForNewOptionGrid
	{
		private string fileName;
		private string version;
		private string path;

		public string FileName
		{
			get 
			{
				return this.fileName;
			}
			set
			{
				this.fileName = value;
			}
		}

		public string Version
		{
			get 
			{
				return this.version;
			}
			set
			{
				this.version = value;
			}
		}

		public string Path
		{
			get 
			{
				return this.path;
			}
			set
			{
				this.path = value;
			}
		}
	}
	#endregion

	#region IniFile
	/// <summary>
	/// Read-only wrapper over IniFile; the indexer reads one key from one section.
	/// </summary>
	internal class ReadIniFile
	{
		private IniFile iniFileIntern;

		internal ReadIniFile(string path)
		{
			iniFileIntern = new IniFile(path);
		}

		internal bool Exists
		{
			get 
			{
				return iniFileIntern.Exists;
			}
		}

		internal string this[string sectionName, string keyName]
		{
			get 
			{
				return iniFileIntern.ReadString(sectionName, keyName);
			}
		}
	}	
	#endregion
}
