/*
 * Holds the installer's path settings in one shared object: the constructor stores each new object
 * in the static Instance, so the last one constructed is the one other classes read. FillArrayList
 * rebuilds AllOptionPaths from the optical drives found through WMI, followed by fixed folder
 * entries. KrcUpdPath is a plain value that callers set and read.
 */
using System.Windows.Forms;
using System.Data;
using System.Collections;

using Microsoft.Win32;


using System.Management;
using System.Collections.Specialized;

namespace BelneVel.InstallTech
{
	/// <summary>
	/// Application settings are stored here.
	/// </summary>
	/// <remarks>
	/// This class is a singleton. Use the Instance property to get a reference.
	/// </remarks>
	public class Config
	{
		#region Instance of Singleton class

		internal static Config Instance = null;

		#endregion

		#region Member variables

		string krcUpdPath;
		ArrayList allOptionPaths;

		#endregion

		#region Public members

		public Config()
		{
			Instance = this;
		}

	  #endregion

		#region Internal support functions

		public void FillArrayList()
		{
			// Starts from a fresh list, so repeated calls replace earlier entries instead of
			// duplicating them.
			CreateNewArrayList();

			foreach (string cdPath in FindCDRom())
			{
				string path = System.IO.Path.GetFullPath(cdPath);
				AllOptionPaths.Add(path);
			}

			// insert new network drive here
			AllOptionPaths.Add(@"C:\KRC\UTIL\USERGROUP15\");
			AllOptionPaths.Add(@"D:\LANDALIA_OPT\");
		}

		public void CreateNewArrayList()
		{
			AllOptionPaths = new ArrayList();
		}

		public ArrayList AllOptionPaths
		{
			get	{ return allOptionPaths; }
			set	{ allOptionPaths = value; }
		}

		public string KrcUpdPath
		{
			get	{ return krcUpdPath; }
			set	{ krcUpdPath = value; }
		}

		private StringCollection FindCDRom()
		{
			// DriveType 5 selects compact disc drives in Win32_LogicalDisk, and each Name is a
			// drive letter with a colon; with no such drive the collection comes back empty.
			using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(
				"SELECT * FROM Win32_LogicalDisk WHERE DriveType=5"))
			using (ManagementObjectCollection drives = searcher.Get())
			{
				StringCollection driveNames = new StringCollection (); 
				foreach (ManagementObject mo in drives)
				{ 
					driveNames.Add(mo["Name"].ToString());
				} 
				return driveNames; 
			}
		}
		#endregion

		public DataSet MyDataSet;
	}
}	
