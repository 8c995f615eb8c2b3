/*
 * Wraps a DirViewCtrl docked to fill its parent and remembers the directory the user picks in
 * NewPath, which starts at C:\. While the watcher is active, PathChanged events update NewPath.
 * Refresh reloads the tree and selects NewPath again.
 */
namespace BelneVel.InstallTech
{
	using System.Windows.Forms;
	using BelneVel.FileSys;

	internal class DirBrowser
	{
		private DirViewCtrl dirViewCtrl;

		private string newPath					=	"C:\\";

		internal DirBrowser()
		{
			dirViewCtrl = new DirViewCtrl();
		
			this.dirViewCtrl.Name 					= "treeViewTarget";
			this.dirViewCtrl.Dock 					= System.Windows.Forms.DockStyle.Fill;
			this.dirViewCtrl.DockPadding.All 		= 3;
			this.dirViewCtrl.TabIndex 				= 4;
		}

		internal DirViewCtrl DirViewControl
		{
			get
			{
				return this.dirViewCtrl;
			}
		}

		/// <summary>
		/// The handler keeps NewPath in step with the user's selection. StopFileWatcher removes the
		/// handler and clears FileSysWatcherActive.
		/// </summary>
		internal void ActivateFileWatcher()
		{
			this.dirViewCtrl.PathChanged += new DirViewCtrl.PathChangedEventHandler(this.OnPathChanged);
			this.dirViewCtrl.FileSysWatcherActive = true;
		}

		internal void Refresh()
		{
			// The path is read before RefreshAll, and a null or empty NewPath leaves the selection
			// as the control sets it.
			string path = this.newPath;

			this.dirViewCtrl.RefreshAll();

			if ((path != null) && (path != string.Empty))
			{
				this.dirViewCtrl.PathSelect = path;
			}
			this.dirViewCtrl.Select();
		}

		internal void StopFileWatcher()
		{
			// Removing a newly created delegate works because delegates compare equal by target
			// and method.
			this.dirViewCtrl.PathChanged -= new DirViewCtrl.PathChangedEventHandler(this.OnPathChanged);
			this.dirViewCtrl.FileSysWatcherActive = false;
		}

		internal string NewPath
		{
			get
			{
				return this.newPath;
			}
			set
			{
				this.newPath = value;
			}
		}
	
		protected void OnPathChanged(object sender, DirViewCtrl.PathChangedEventArgs ea)
		{
			this.newPath = ea.Info.Path;
		}
	}
}
