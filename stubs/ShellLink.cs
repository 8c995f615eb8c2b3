// Stand-in for PrimaryInterOp.HmiShellLinkUtil, the panel's wrapper of the Windows shell link: Save writes a
// link file that names the target and its arguments.
namespace PrimaryInterOp.HmiShellLinkUtil
{
	using System.IO;

	public interface IShortcut
	{
		string Path { get; set; }

		string Arguments { get; set; }

		void Save(string fileName);
	}

	public class CShortcutClass : IShortcut
	{
		public string Path { get; set; }

		public string Arguments { get; set; }

		/// <summary>
		/// Writes "[Shortcut]" with Path= and Arguments= lines; a Windows path separator in the
		/// file name is taken as this machine's.
		/// </summary>
		public void Save(string fileName)
		{
			File.WriteAllText(fileName.Replace('\\', System.IO.Path.DirectorySeparatorChar),
				"[Shortcut]\r\nPath=" + this.Path + "\r\nArguments=" + this.Arguments + "\r\n");
		}
	}
}
