// Stand-in for the robot controller's operator panel (the HMI) that loads the InstallTech plug-in: a plain
// window with the plug-in, the soft keys of the bar it set, the panel's OK and Cancel keys, the messages and
// dialogs it sends, the log book and the robot's start type.
namespace BelneVel.Panel
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.IO;
	using System.Windows.Forms;
	using BelneVel.KRCModel;
	using BelneVel.KRCModel.LogBook;
	using BelneVel.KRCModel.Messages;
	using BelneVel.PlugIn;

	public class PanelForm : Form
	{
		private PanelModel model;
		private PlugInBase plugIn;
		private string folder;
		private Dictionary<string, List<KeyValuePair<short, string>>> softKeyBars;
		private FlowLayoutPanel softKeys = new FlowLayoutPanel();
		private FlowLayoutPanel dialogButtons = new FlowLayoutPanel();
		private ListBox messages = new ListBox();
		private ListBox logBook = new ListBox();
		private Label startType = new Label();

		/// <summary>
		/// Creates the plug-in as the panel does, connects it, puts it in the window and shows it with the command line's
		/// parameters: none opens the installed page, "10" runs the KRC update check.
		/// </summary>
		[STAThread]
		public static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			string folder = Path.GetDirectoryName(typeof(BelneVel.InstallTech.InstallTech).Assembly.Location);
			PanelModel model = new PanelModel(folder);
			BelneVel.InstallTech.InstallTech plugIn = new BelneVel.InstallTech.InstallTech(DispMode.Normal,
				CmdBarMode.Convers | CmdBarMode.Prog);
			plugIn.Connect("InstallTech", model);
			PanelForm form = new PanelForm(model, plugIn, folder);
			plugIn.Show((object[])args);
			Application.Run(form);
		}

		public PanelForm(PanelModel model, PlugInBase plugIn, string folder)
		{
			this.model = model;
			this.plugIn = plugIn;
			this.folder = folder;
			this.Size = new Size(1000, 600);

			Panel side = new Panel();
			side.Dock = DockStyle.Right;
			side.Width = 360;
			this.startType.Dock = DockStyle.Top;
			this.messages.Dock = DockStyle.Fill;
			this.messages.HorizontalScrollbar = true;
			this.dialogButtons.Dock = DockStyle.Bottom;
			this.dialogButtons.Height = 36;
			this.logBook.Dock = DockStyle.Bottom;
			this.logBook.Height = 140;
			side.Controls.AddRange(new Control[] { this.messages, this.dialogButtons, this.logBook, this.startType });

			this.softKeys.Dock = DockStyle.Bottom;
			this.softKeys.Height = 36;
			this.plugIn.Dock = DockStyle.Fill;
			this.Controls.AddRange(new Control[] { this.plugIn, side, this.softKeys });

			this.plugIn.SoftKeyBarChanged += delegate { this.OnUi(this.ShowSoftKeys); };
			this.plugIn.TextChanged += delegate { this.OnUi(delegate { this.Text = this.plugIn.Text; }); };
			this.model.Messages.Changed += delegate { this.OnUi(this.ShowMessages); };
			this.model.LogBook.Changed += delegate { this.OnUi(this.ShowLogBook); };
			this.model.Robot.Changed += delegate { this.OnUi(this.ShowStartType); };
			this.ReadSoftKeyBars();
			this.ShowSoftKeys();
			this.ShowStartType();
		}

		/// <summary>
		/// Runs on the window's thread, whichever thread the plug-in calls from.
		/// </summary>
		private void OnUi(MethodInvoker action)
		{
			if (this.IsHandleCreated && this.InvokeRequired)
			{
				this.BeginInvoke(action);
			}
			else
			{
				action();
			}
		}

		/// <summary>
		/// The bars of "module.softkeys": "[bar]" lines, each followed by "id=label" lines.
		/// </summary>
		private void ReadSoftKeyBars()
		{
			this.softKeyBars = new Dictionary<string, List<KeyValuePair<short, string>>>();
			List<KeyValuePair<short, string>> bar = null;
			foreach (string line in File.ReadAllLines(Path.Combine(this.folder, this.plugIn.ModuleName + ".softkeys")))
			{
				string text = line.Trim();
				int separator = text.IndexOf('=');
				if (text.StartsWith("["))
				{
					bar = new List<KeyValuePair<short, string>>();
					this.softKeyBars[text.Trim('[', ']')] = bar;
				}
				else if (bar != null && separator > 0 && !text.StartsWith("#"))
				{
					bar.Add(new KeyValuePair<short, string>(short.Parse(text.Substring(0, separator)), text.Substring(separator + 1)));
				}
			}
		}

		private void ShowSoftKeys()
		{
			this.softKeys.Controls.Clear();
			List<KeyValuePair<short, string>> bar;
			if (this.plugIn.SoftKeyBar != null && this.softKeyBars.TryGetValue(this.plugIn.SoftKeyBar, out bar))
			{
				foreach (KeyValuePair<short, string> key in bar)
				{
					short id = key.Key;
					this.AddButton(this.softKeys, key.Value, delegate { this.plugIn.ExecuteCommand(id); });
				}
			}
			this.AddButton(this.softKeys, "OK", delegate { this.plugIn.Accept(); });
			this.AddButton(this.softKeys, "Cancel", delegate { this.plugIn.Cancel(); });
			this.AddButton(this.softKeys, "Reload texts", delegate
			{
				this.model.Language.Reload();
				this.ReadSoftKeyBars();
				this.plugIn.NewLanguage();
				this.ShowSoftKeys();
				this.ShowMessages();
			});
		}

		/// <summary>
		/// The messages, oldest first; the buttons of the newest dialog below them.
		/// </summary>
		private void ShowMessages()
		{
			this.messages.Items.Clear();
			this.dialogButtons.Controls.Clear();
			DialogData dialog = null;
			foreach (MessageData message in this.model.Messages.Items)
			{
				this.messages.Items.Add("[" + message.Type + "] " + message.Text);
				dialog = message as DialogData ?? dialog;
			}
			if (dialog != null)
			{
				for (int i = 0; i < dialog.Answers.Length; i++)
				{
					int index = i;
					DialogData answered = dialog;
					if (dialog.Answers[i].Trim().Length != 0)
					{
						this.AddButton(this.dialogButtons, dialog.Answers[i], delegate { answered.Press(index); });
					}
				}
			}
		}

		private void ShowLogBook()
		{
			this.logBook.Items.Clear();
			foreach (LogData log in this.model.LogBook.Items)
			{
				this.logBook.Items.Add(log.Text);
			}
		}

		private void ShowStartType()
		{
			this.startType.Text = "Robot start type: " + this.model.Robot.StartType;
		}

		private void AddButton(FlowLayoutPanel panel, string text, EventHandler click)
		{
			Button button = new Button();
			button.Text = text;
			button.AutoSize = true;
			button.Click += click;
			panel.Controls.Add(button);
		}
	}
}
