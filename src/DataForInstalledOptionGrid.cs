/*
 * Plain holder for one installed option as listed by InstalledOpt: display name, version and state
 * text, plus whether it may be uninstalled and the path used to do so.
 */
namespace BelneVel.InstallTech
{
	using System;
	using System.Windows.Forms;

	using Syncfusion.Windows.Forms.Grid;
	
	internal class DataForInstalledOptionGrid 
	{
		private string fileName;
		private string version;
		private string state;
		private bool uninst;
		private string uninstPath;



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

		/// <summary>
		/// The displayed state text, as filled by InstalledOpt.Fill.
		/// </summary>
		public string State
		{
			get
			{
				return this.state;
			}
			set
			{
				this.state = value;
			}
		}

		/// <summary>
		/// False only when the option's registry entry has Noremove set to 1.
		/// </summary>
		internal bool Uninst
		{
			get
			{
				return this.uninst;
			}
			set
			{
				this.uninst = value;
			}
		}

		internal string UninstPath
		{
			get
			{
				return this.uninstPath;
			}
			set
			{
				this.uninstPath = value;
			}
		}
	}
}
