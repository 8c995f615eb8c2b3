namespace BelneVel.InstallTech.Tests
{
	using System;
	using System.Collections;
	using System.Diagnostics;
	using System.IO;
	using System.Linq;
	using System.Threading;
	using Microsoft.Win32;
	using BelneVel.KRCModel;
	using BelneVel.KRCModel.Messages;
	using BelneVel.PlugIn;

	/// <summary>
	/// The plug-in as the panel joins it: the panel's model, InstallTech created, connected and
	/// shown. Every test runs in its own folder, with its own saved config, on a private registry.
	/// </summary>
	public abstract class TestPanel : IDisposable
	{
		public const short NewOption = 20, Uninstall = 30, Back = 40, ConfigKey = 50, Install = 60, Refresh = 70, Browse = 81;

		protected static readonly string Bin = Path.GetDirectoryName(typeof(TestPanel).Assembly.Location);
		protected readonly string Root = Path.Combine(Path.GetTempPath(), "InstallTech.Tests", Guid.NewGuid().ToString("N"));
		private readonly string oldDirectory = Environment.CurrentDirectory;

		static TestPanel()
		{
			// Mono reads this at the first registry access: never the machine's own registry.
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH",
				Path.Combine(Path.GetTempPath(), "InstallTech.Tests", "registry-" + Guid.NewGuid().ToString("N")));
		}

		protected TestPanel()
		{
			Directory.CreateDirectory(this.Root);
			Environment.CurrentDirectory = this.Root;
			UserConfigSerializer.Folder = Path.Combine(this.Root, "config");
		}

		protected PanelModel Model { get; private set; }

		protected InstallTech PlugIn { get; private set; }

		public void Dispose()
		{
			Environment.CurrentDirectory = this.oldDirectory;
			Directory.Delete(this.Root, true);
		}

		protected void Start(params object[] parameter)
		{
			this.StartWithTexts(Bin, parameter);
		}

		protected void StartWithTexts(string textFolder, params object[] parameter)
		{
			this.Model = new PanelModel(textFolder);
			this.PlugIn = new InstallTech(DispMode.Normal, CmdBarMode.Convers | CmdBarMode.Prog);
			this.PlugIn.Connect("InstallTech", this.Model);
			this.PlugIn.Show(parameter);
		}

		protected T Page<T>()
		{
			return this.PlugIn.Controls[0].Controls.OfType<T>().Single();
		}

		/// <summary>
		/// The grid's data rows, each as its cells joined by "|".
		/// </summary>
		protected static string[] Rows(Grid grid)
		{
			return Enumerable.Range(1, grid.RowCount)
				.Select(row => string.Join("|", Enumerable.Range(1, grid.ColCount).Select(col => grid[row, col].Text)))
				.ToArray();
		}

		protected static void SelectRow(Grid grid, string firstCell)
		{
			grid.CurrentCell.MoveTo(Array.IndexOf(Rows(grid).Select(row => row.Split('|')[0]).ToArray(), firstCell) + 1, 1);
		}

		protected string[] MessageKeys()
		{
			return this.Model.Messages.Items.Select(message => message.Key).ToArray();
		}

		/// <summary>
		/// Presses a button of the newest dialog, as the panel's dialog buttons do.
		/// </summary>
		protected void Answer(string key, int button)
		{
			this.Model.Messages.Items.OfType<DialogData>().Last(dialog => dialog.Key == key).Press(button);
		}

		protected static void WaitFor(Func<bool> condition)
		{
			for (int i = 0; i < 300 && !condition(); i++)
			{
				Thread.Sleep(100);
			}
			Xunit.Assert.True(condition(), "timed out");
		}

		protected static void SetValues(string key, params object[] nameValuePairs)
		{
			using (RegistryKey registryKey = Registry.LocalMachine.CreateSubKey(key))
			{
				for (int i = 0; i < nameValuePairs.Length; i += 2)
				{
					registryKey.SetValue((string)nameValuePairs[i], nameValuePairs[i + 1]);
				}
			}
		}

		protected static int RunOnceCount()
		{
			using (RegistryKey runOnce = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce"))
			{
				return runOnce.ValueCount;
			}
		}

		/// <summary>
		/// Saves the config the plug-in reads at its next start.
		/// </summary>
		protected void SaveConfig(string krcUpdPath, params string[] optionPaths)
		{
			Config config = new Config();
			config.AllOptionPaths = new ArrayList(optionPaths);
			config.KrcUpdPath = krcUpdPath;
			PlugInBase module = new PlugInBase(DispMode.Normal, CmdBarMode.Prog);
			module.Connect("InstallTech", new PanelModel(Bin));
			new UserConfigSerializer().Serialize(module, config);
		}

		/// <summary>
		/// A new folder with the files given as "path" (empty) or "path=content".
		/// </summary>
		protected string MakeFolder(params string[] files)
		{
			string folder = Path.Combine(this.Root, Guid.NewGuid().ToString("N").Substring(0, 8));
			Directory.CreateDirectory(folder);
			foreach (string file in files)
			{
				string[] nameContent = file.Split(new char[] { '=' }, 2);
				string path = Path.Combine(folder, nameContent[0]);
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllText(path, nameContent.Length > 1 ? nameContent[1] : string.Empty);
			}
			return folder;
		}

		/// <summary>
		/// Copies tests/runonce.sh into the folder under the name given, runnable.
		/// </summary>
		protected static string AddRunOnceScript(string folder, string name)
		{
			string script = Path.Combine(folder, name);
			File.Copy(Path.Combine(Bin, "runonce.sh"), script);
			Run("chmod", "+x \"" + script + "\"");
			return script;
		}

		/// <summary>
		/// Builds tests/option.c into the folder: an option library that runs the folder's uninstall.sh.
		/// </summary>
		protected static string BuildOptionLibrary(string folder, string name)
		{
			string library = Path.Combine(folder, name);
			Run("gcc", "-shared -fPIC -o \"" + library + "\" \"" + Path.Combine(Bin, "option.c") + "\" -ldl");
			return library;
		}

		protected static void Run(string program, string arguments)
		{
			using (Process process = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false }))
			{
				process.WaitForExit();
				Xunit.Assert.Equal(0, process.ExitCode);
			}
		}
	}
}
