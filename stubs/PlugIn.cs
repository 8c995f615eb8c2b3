// Stand-in for the operator panel's plug-in interface (BelneVel.PlugIn, BelneVel.KRCModel.Commands): the base
// class a plug-in derives from, its placement attributes, its command map and soft key bar, and the per-module
// XML store of its user config. The panel that loads a plug-in is stubs/Host.
namespace BelneVel.KRCModel.Commands
{
	/// <summary>
	/// One soft key command: the id a soft key sends and the handler it runs.
	/// </summary>
	public class CommandItem
	{
		public delegate void CommandDelegate(object[] args);

		private short id;
		private CommandDelegate command;

		public CommandItem(short id, CommandDelegate command)
		{
			this.id = id;
			this.command = command;
		}

		public short Id
		{
			get { return this.id; }
		}

		public CommandDelegate Command
		{
			get { return this.command; }
		}
	}

	/// <summary>
	/// A command the panel opens a plug-in with.
	/// </summary>
	public class CommandIdentifyer
	{
	}
}

namespace BelneVel.PlugIn
{
	using System;
	using System.IO;
	using System.Windows.Forms;
	using System.Xml.Serialization;
	using BelneVel.KRCModel;
	using BelneVel.KRCModel.Commands;

	public enum DispMode
	{
		Normal
	}

	[Flags]
	public enum CmdBarMode
	{
		Convers = 1,
		Prog = 2
	}

	public enum DispPlacement
	{
		Extended
	}

	public enum PlugInRole
	{
		None
	}

	public enum PlugInLoadingType
	{
		OnDemand
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class PlugInPlacementAttribute : Attribute
	{
		private DispPlacement placement;

		public PlugInPlacementAttribute(DispPlacement placement)
		{
			this.placement = placement;
		}

		public DispMode DisplayMode { get; set; }

		public CmdBarMode CommandBarMode { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class PlugInQualityAttribute : Attribute
	{
		private PlugInRole role;

		public PlugInQualityAttribute(PlugInRole role)
		{
			this.role = role;
		}

		public PlugInLoadingType LoadingType { get; set; }

		public bool CanUnLoad { get; set; }
	}

	/// <summary>
	/// Base of a plug-in. The panel connects it with its module name and model, shows it, sends it
	/// the ids of the soft keys pressed and its own OK and Cancel keys.
	/// </summary>
	public class PlugInBase : UserControl
	{
		protected string moduleName;
		protected IServiceProvider krcModel;

		private CommandItem[] commandMap = new CommandItem[0];
		private string softKeyBar;

		public PlugInBase(DispMode dispMode, CmdBarMode commandBarMode)
		{
		}

		/// <summary>
		/// Raised when the plug-in sets another soft key bar.
		/// </summary>
		public event EventHandler SoftKeyBarChanged;

		public string ModuleName
		{
			get { return this.moduleName; }
		}

		/// <summary>
		/// The name of the soft key bar the plug-in set last.
		/// </summary>
		public string SoftKeyBar
		{
			get { return this.softKeyBar; }
		}

		#region The panel's calls

		public void Connect(string moduleName, IKRCModel model)
		{
			this.moduleName = moduleName;
			this.krcModel = model;
			this.OnConnection();
		}

		/// <summary>
		/// Runs the command the soft key with this id is mapped to; false when none is.
		/// </summary>
		public bool ExecuteCommand(short id)
		{
			foreach (CommandItem item in this.commandMap)
			{
				if (item.Id == id)
				{
					item.Command(new object[0]);
					return true;
				}
			}
			return false;
		}

		public void Accept()
		{
			this.OnAccept();
		}

		public void Cancel()
		{
			this.OnCancel();
		}

		public void NewLanguage()
		{
			this.OnNewLanguage();
		}

		#endregion

		#region Overridables

		protected virtual void OnConnection()
		{
		}

		protected virtual void OnDisconnection()
		{
		}

		public virtual void Show(object[] parameter)
		{
			this.Show();
		}

		public virtual void Show(CommandIdentifyer command)
		{
			this.Show();
		}

		protected virtual void OnCancel()
		{
		}

		protected virtual void OnAccept()
		{
		}

		protected virtual void OnApply()
		{
		}

		protected virtual void OnNewLanguage()
		{
		}

		#endregion

		protected void SetCommandMap(CommandItem[] commandItems)
		{
			this.commandMap = commandItems;
		}

		protected void SetSoftKeyBar(string name)
		{
			this.softKeyBar = name;
			if (this.SoftKeyBarChanged != null)
			{
				this.SoftKeyBarChanged(this, EventArgs.Empty);
			}
		}
	}

	/// <summary>
	/// Keeps a plug-in's user config as an XML file named after its module in Folder.
	/// </summary>
	public class UserConfigSerializer
	{
		/// <summary>
		/// Where the files are kept: ~/.config/PanelStandIn/UserConfig under Mono.
		/// </summary>
		public static string Folder = Path.Combine(Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PanelStandIn"), "UserConfig");

		public void Serialize(PlugInBase plugIn, object config)
		{
			Directory.CreateDirectory(Folder);
			using (StreamWriter writer = new StreamWriter(FileOf(plugIn)))
			{
				new XmlSerializer(config.GetType()).Serialize(writer, config);
			}
		}

		/// <summary>
		/// A new instance of the type when the module has no file yet.
		/// </summary>
		public object Deserialize(PlugInBase plugIn, Type type)
		{
			string file = FileOf(plugIn);
			if (!File.Exists(file))
			{
				return Activator.CreateInstance(type);
			}
			using (StreamReader reader = new StreamReader(file))
			{
				return new XmlSerializer(type).Deserialize(reader);
			}
		}

		private static string FileOf(PlugInBase plugIn)
		{
			return Path.Combine(Folder, plugIn.ModuleName + ".xml");
		}
	}
}
