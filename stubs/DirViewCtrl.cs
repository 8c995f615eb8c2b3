// Stand-in for BelneVel.FileSys.DirViewCtrl, the panel's folder tree: the machine's folders, opened on demand;
// choosing one raises PathChanged with its path.
namespace BelneVel.FileSys
{
	using System;
	using System.IO;
	using System.Windows.Forms;

	public class DirViewCtrl : UserControl
	{
		public delegate void PathChangedEventHandler(object sender, PathChangedEventArgs ea);

		public class PathChangedEventArgs : EventArgs
		{
			private PathInfo info;

			public PathChangedEventArgs(string path)
			{
				this.info = new PathInfo(path);
			}

			public PathInfo Info
			{
				get { return this.info; }
			}
		}

		public class PathInfo
		{
			private string path;

			public PathInfo(string path)
			{
				this.path = path;
			}

			public string Path
			{
				get { return this.path; }
			}
		}

		private TreeView tree = new TreeView();
		private FileSystemWatcher watcher = new FileSystemWatcher();
		private bool watch;

		public DirViewCtrl()
		{
			this.tree.Dock = DockStyle.Fill;
			this.tree.HideSelection = false;
			this.tree.BeforeExpand += new TreeViewCancelEventHandler(this.OnBeforeExpand);
			this.tree.AfterSelect += new TreeViewEventHandler(this.OnAfterSelect);
			this.Controls.Add(this.tree);
			this.watcher.NotifyFilter = NotifyFilters.DirectoryName;
			this.watcher.Created += new FileSystemEventHandler(this.OnFolderChanged);
			this.watcher.Deleted += new FileSystemEventHandler(this.OnFolderChanged);
			this.watcher.Renamed += new RenamedEventHandler(this.OnFolderChanged);
			this.RefreshAll();
		}

		public event PathChangedEventHandler PathChanged;

		/// <summary>
		/// While set, the folders below the selected one follow what is added or removed there.
		/// </summary>
		public bool FileSysWatcherActive
		{
			get
			{
				return this.watch;
			}
			set
			{
				this.watch = value;
				this.watcher.EnableRaisingEvents = value && this.watcher.Path.Length > 0;
			}
		}

		/// <summary>
		/// Opens the tree down to the folder and selects it; a folder that does not exist selects
		/// nothing.
		/// </summary>
		public string PathSelect
		{
			set
			{
				if (!Directory.Exists(value))
				{
					return;
				}
				string path = Path.GetFullPath(value);
				TreeNodeCollection nodes = this.tree.Nodes;
				TreeNode found = null;
				for (bool deeper = true; deeper; )
				{
					deeper = false;
					foreach (TreeNode node in nodes)
					{
						string folder = (string)node.Tag;
						if (IsSameOrBelow(path, folder))
						{
							found = node;
							node.Expand();
							nodes = node.Nodes;
							deeper = path.Length > folder.TrimEnd(Path.DirectorySeparatorChar).Length;
							break;
						}
					}
				}
				if (found != null)
				{
					this.tree.SelectedNode = found;
				}
			}
		}

		/// <summary>
		/// Reads the folders again: the roots, each closed.
		/// </summary>
		public void RefreshAll()
		{
			this.tree.Nodes.Clear();
			foreach (string root in Directory.GetLogicalDrives())
			{
				this.tree.Nodes.Add(NewNode(root, root));
			}
		}

		private static bool IsSameOrBelow(string path, string folder)
		{
			string trimmed = folder.TrimEnd(Path.DirectorySeparatorChar);
			return path == folder || path == trimmed
				|| path.StartsWith(trimmed + Path.DirectorySeparatorChar, StringComparison.Ordinal);
		}

		private static TreeNode NewNode(string text, string folder)
		{
			TreeNode node = new TreeNode(text);
			node.Tag = folder;
			// A placeholder child makes the node openable until its folders are read.
			node.Nodes.Add(new TreeNode());
			return node;
		}

		private static void FillNode(TreeNode node)
		{
			node.Nodes.Clear();
			try
			{
				string[] folders = Directory.GetDirectories((string)node.Tag);
				Array.Sort(folders, StringComparer.OrdinalIgnoreCase);
				foreach (string folder in folders)
				{
					node.Nodes.Add(NewNode(Path.GetFileName(folder), folder));
				}
			}
			catch (UnauthorizedAccessException)
			{
			}
			catch (IOException)
			{
			}
		}

		private void OnBeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			FillNode(e.Node);
		}

		private void OnAfterSelect(object sender, TreeViewEventArgs e)
		{
			string folder = (string)e.Node.Tag;
			this.watcher.EnableRaisingEvents = false;
			this.watcher.Path = folder;
			this.watcher.EnableRaisingEvents = this.watch;
			if (this.PathChanged != null)
			{
				this.PathChanged(this, new PathChangedEventArgs(folder));
			}
		}

		private void OnFolderChanged(object sender, FileSystemEventArgs e)
		{
			if (this.IsHandleCreated)
			{
				this.BeginInvoke(new MethodInvoker(this.RefreshSelected));
			}
		}

		private void RefreshSelected()
		{
			TreeNode node = this.tree.SelectedNode;
			if (node != null)
			{
				bool expanded = node.IsExpanded;
				FillNode(node);
				if (expanded)
				{
					node.Expand();
				}
			}
		}
	}
}
