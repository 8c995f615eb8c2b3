// Stand-in for System.Management (WMI), whose Mono build throws NotImplementedException on Get(). It
// answers the one query the plug-in makes, "SELECT * FROM Win32_LogicalDisk WHERE DriveType=n", from
// the machine's own drive list.
namespace System.Management
{
	using System.Collections;
	using System.IO;
	using System.Text.RegularExpressions;

	/// <summary>
	/// Runs a query over Win32_LogicalDisk, optionally restricted by DriveType.
	/// </summary>
	public class ManagementObjectSearcher : System.ComponentModel.Component
	{
		private string queryString;

		public ManagementObjectSearcher(string queryString)
		{
			this.queryString = queryString;
		}

		/// <summary>
		/// One object per drive whose type matches; Win32_LogicalDisk numbers its DriveType as
		/// System.IO.DriveType does (5 is CD/DVD).
		/// </summary>
		public ManagementObjectCollection Get()
		{
			if (!Regex.IsMatch(this.queryString, @"\bFROM\s+Win32_LogicalDisk\b", RegexOptions.IgnoreCase))
			{
				throw new NotSupportedException(this.queryString);
			}
			Match driveType = Regex.Match(this.queryString, @"\bDriveType\s*=\s*(\d+)", RegexOptions.IgnoreCase);

			ArrayList found = new ArrayList();
			foreach (DriveInfo drive in DriveInfo.GetDrives())
			{
				if (!driveType.Success || (int)drive.DriveType == int.Parse(driveType.Groups[1].Value))
				{
					ManagementObject disk = new ManagementObject();
					disk["Name"] = drive.Name;
					found.Add(disk);
				}
			}
			return new ManagementObjectCollection(found);
		}
	}

	public class ManagementObjectCollection : IEnumerable, IDisposable
	{
		private ArrayList items;

		internal ManagementObjectCollection(ArrayList items)
		{
			this.items = items;
		}

		public IEnumerator GetEnumerator()
		{
			return this.items.GetEnumerator();
		}

		/// <summary>
		/// The objects hold no WMI connection here, so they are only let go.
		/// </summary>
		public void Dispose()
		{
			this.items.Clear();
		}
	}

	public class ManagementObject
	{
		private Hashtable properties = new Hashtable();

		public object this[string propertyName]
		{
			get { return this.properties[propertyName]; }
			set { this.properties[propertyName] = value; }
		}
	}
}
