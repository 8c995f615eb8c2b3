/*
 * Hosts an on-demand plug-in panel where the operator sees installed software, picks new option
 * packages from configured folders, edits those folder paths and prepares a controller software
 * update. The constructor maps soft-key commands to handlers that call SetPage. SetPage swaps the
 * visible child view, the soft-key bar and the title, and records activePage so that Cancel and
 * Apply know where to go next. Install, deinstall and update each ask for confirmation in a dialog
 * whose Answered handler starts the work as an asynchronous delegate call. OnConnection must run
 * before any page is shown, because it loads the config, sets the static helpers and creates the
 * child views.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

using BelneVel.KRCModel;
using BelneVel.KRCModel.Commands;
using BelneVel.KRCModel.LogBook;
using BelneVel.KRCModel.Messages;
using BelneVel.KRCModel.Robot;
using BelneVel.KRCModel.Robot.PowerManagement;
using BelneVel.PlugIn;

namespace BelneVel.InstallTech
{
	/// <summary>
	/// The plug-in is placed in the extended display area, loaded on demand and marked as not
	/// unloadable.
	/// </summary>
	[PlugInPlacementAttribute(DispPlacement.Extended, DisplayMode = DispMode.Normal, CommandBarMode = CmdBarMode.Convers | CmdBarMode.Prog)]
	[PlugInQualityAttribute(PlugInRole.None, LoadingType = PlugInLoadingType.OnDemand, CanUnLoad=false)]
	public class InstallTech : PlugInBase
	{
		#region Private Definitions

		/// <summary>
		/// Command identifiers for the soft keys; the constructor casts each sk value to short and
		/// binds it to a handler.
		/// </summary>
		enum MP
		{
			skNewTP = 20,
			skDeinstall = 30,
			skBack = 40,
			skConfig = 50,
			skInstall = 60,
			skRefresh = 70,
			OK = 80,
			CancelConf = 90,
			skBrowse = 81
		}

		/// <summary>
		/// Selects the child view that is in front; activePage is None only until the first SetPage
		/// call.
		/// </summary>
		enum Page
		{
			None,
			Installed,
			NewOpt,
			Config,
			FolderBrowser
		}

		#endregion

		#region Variables

		private System.Windows.Forms.Panel panel1;
		
		/// <summary>
		/// Language key of the current page title, resolved anew each time Text is set.
		/// </summary>
		private string header = string.Empty;
		private Page activePage;

		private InstalledOpt installedOpt;
		private NewOpt newOpt;
		private ConfigPaths confPaths;
		/// <summary>
		/// Update source folder, copied from the config by KrcSetup and read by ReadSetupFile and
		/// PrepareUpdate.
		/// </summary>
		private string sourcePathKRCUPD;
		/// <summary>
		/// Each KrcSetup call creates a new one, and the asynchronous PrepareUpdate then uses that
		/// instance.
		/// </summary>
		private CopyFiles copyFiles;
		/// <summary>
		/// Created on the first visit to the folder browser and kept afterwards, so its last path
		/// carries over to later visits.
		/// </summary>
		private DirBrowser dirBrowser;
		private BelneVel.FileSys.DirViewCtrl dirViewControl;
		/// <summary>
		/// Config grid row that was current when the folder browser opened; OnApply writes the
		/// chosen folder into this row.
		/// </summary>
		private int currRow;
		/// <summary>
		/// Version read from Version.ini by ReadSetupFile; empty when that read fails.
		/// </summary>
		private string versionNr;

		private UserConfigSerializer userConfigSerializer;
		private Config config;
		private IRobot robot;

		/// <summary>
		/// The DialogData fields are read back by their Answered handlers, which set them to null
		/// after the answer.
		/// </summary>
		private MessageData dialogNotAllowedToDeinstall;
		private MessageData dialogAlreadySelToDeinstall;
		private DialogData dialogDataAreYouSureToDeinstall;
		private MessageData dialogNotDeinstall;
		
		private DialogData dialogDataAreYouSureToInstall;
		private MessageData dialogAlreadySelToInstall;
		private MessageData dialogNotInstall;
		private MessageData noKrcSoftware;
		private DialogData dialogDataAreYouSureToInstallKrcUpd;

		private MessageData updatePreparedReboot;

		#endregion
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Constructor, Dispose, OnConnection, OnDisconnection

		/// <summary>
		/// Binds soft-key ids to handlers; the child views are created later, in OnConnection, not
		/// here.
		/// </summary>
		public InstallTech(DispMode dispMode, CmdBarMode commandBarMode)
			: base(dispMode, commandBarMode)
		{
			InitializeComponent();
			activePage = Page.None;

			this.SetCommandMap(new CommandItem[]{new CommandItem((short)MP.skNewTP,new CommandItem.CommandDelegate(Add)),
				new CommandItem((short)MP.skDeinstall,new CommandItem.CommandDelegate(Deinstall)),
				new CommandItem((short)MP.skInstall,new CommandItem.CommandDelegate(Install)),
				new CommandItem((short)MP.skBack,new CommandItem.CommandDelegate(Back)),
				new CommandItem((short)MP.skConfig,new CommandItem.CommandDelegate(Config)),
				new CommandItem((short)MP.skRefresh, new CommandItem.CommandDelegate(Refresh)),
				new CommandItem((short)MP.skBrowse, new CommandItem.CommandDelegate(FolderBrowser))});
		}


		protected override void OnConnection()
		{
			base.OnConnection();

			this.userConfigSerializer = new UserConfigSerializer();
			// The saved user config is loaded on every connection; FillArrayList runs only when it
			// holds no option paths.
			this.config = (Config)this.userConfigSerializer.Deserialize(this, typeof(Config));

			if (config.AllOptionPaths==null)
			{
				config.FillArrayList();
			}

			// These statics must be set before any message or language lookup, because both
			// helpers read them.
			MessageHelper.krcModel = (IKRCModel)krcModel;
			LanguageHelper.moduleName = this.moduleName;
			LanguageHelper.krcModel = (IKRCModel)krcModel;
			// PrepareUpdate uses the robot service later for the shortcut and the cold-start
			// setting.
			this.robot = (IRobot)krcModel.GetService(typeof(IRobot));

			// Child views are created only while panel1 is empty, so a repeated connection reuses
			// them instead of adding duplicates.
			if (panel1.Controls.Count == 0)
			{
				installedOpt = new InstalledOpt();
				newOpt = new NewOpt();
				confPaths = new ConfigPaths();

				this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																	 this.installedOpt,
																	 this.newOpt,
																	 this.confPaths});

			}
		}


		protected override void OnDisconnection()
		{
			base.OnDisconnection();
		}


		#endregion

		#region Show

		/// <summary>
		/// The first parameter picks the mode: "10" runs the update check, while "20", no parameter
		/// or any other string shows the installed-software page.
		/// </summary>
		public override void Show(object[] parameter)
		{
			string modus = "";

			if (parameter.Length > 0)
			{
				modus = (string)parameter[0];
			}

			switch (modus)
			{
				case "20":
				default:
					this.DoShow();
					base.Show(parameter);
					break;
				case "10":
					// Hides the panel and runs the update check instead of showing a page.
					this.Hide();
					KrcSetup();
					break;
			}

			// Runs in both modes; in mode "10" header still holds the key of the last page shown,
			// or is empty if no page was shown yet.
			this.Text = string.Format(System.Globalization.CultureInfo.CurrentCulture,
				"{0} - {1}", moduleName, this.GetLanguageString(header));
		}

		/// <summary>
		/// Entry through a command: shows the installed page without reloading its grid.
		/// </summary>
		public override void Show(CommandIdentifyer command)
		{
			base.Show(command);
			this.DoShow();
		}

		private void DoShow()
		{
			panel1.BringToFront();
			panel1.Select();
			// loadNew is false, so the installed grid keeps its current rows.
			this.SetPage(Page.Installed, false);
		}

		#endregion

		#region Page handling

		/// <summary>
		/// Brings the requested view to the front, reloads its grid when loadNew is set, sets the
		/// soft-key bar and the title, and records the page in activePage. loadNew has no effect
		/// for FolderBrowser, which always refreshes its listing.
		/// </summary>
		private void SetPage(Page page, bool loadNew)
		{
			// Every page change removes the browser control and stops its file watcher, even a
			// change back to the folder browser, which adds the control again below.
			if (this.dirViewControl != null)
			{
				if (this.panel1.Controls.Contains(this.dirViewControl))
				{
					this.dirBrowser.StopFileWatcher();
					this.panel1.Controls.Remove(this.dirViewControl);
				}
			}
			switch (page)
			{
				case Page.Installed:
					this.installedOpt.BringToFront();
					header = "AllInstalledSW";
					if (loadNew)
					{
						this.installedOpt.RefreshGrid();
					}
					this.installedOpt.SetFocusToControl();
					SetSoftKeyBar("skMain");
					break;
				case Page.NewOpt:
					this.newOpt.BringToFront();
					header = "AllNewSW";
					if (loadNew)
					{
						this.newOpt.RefreshGrid();
					}
					this.newOpt.SetFocusToControl();
					SetSoftKeyBar("skInstall");
					break;
				case Page.Config:
					this.confPaths.BringToFront();
					header = "ConfigNetPath";
					if (loadNew)
					{
						this.confPaths.RefreshGrid();
					}
					this.confPaths.SetFocusToControl();
					SetSoftKeyBar("skConfig");
					break;
				case Page.FolderBrowser:
					if (null==dirBrowser)
					{
						dirBrowser = new DirBrowser();
						dirViewControl = dirBrowser.DirViewControl;
						// A new browser starts at the root of C:; later visits keep whatever path
						// it last had.
						dirBrowser.NewPath = @"C:\";
					}
					this.panel1.Controls.Add(dirViewControl);
					// The row is stored so that OnApply writes the chosen folder back into it.
					currRow = this.confPaths.CurrentRow;
					string curPath = this.confPaths.CurrentPath;
					// An empty or non-existent row path leaves the browser at its previous path.
					if (null!=curPath && curPath!=string.Empty && Directory.Exists(curPath))
					{
						dirBrowser.NewPath = curPath;
					} 

					dirBrowser.Refresh();
					dirBrowser.ActivateFileWatcher();
					this.dirViewControl.BringToFront();
					this.dirViewControl.Select();
					SetSoftKeyBar("skDirBrowser");
					break;
			}

			this.Text = string.Format(System.Globalization.CultureInfo.CurrentCulture,
				"{0} - {1}", moduleName, this.GetLanguageString(header));
			activePage = page;
		}

		#endregion

		#region IDisposable

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Disposal calls OnDisconnection itself, so the base disconnection also runs when
				// the control is disposed.
				OnDisconnection();
				if (components != null) 
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion

		#region event handling

		/// <summary>
		/// Switches to new options without rescanning; the grid keeps the state of its last build.
		/// </summary>
		private void Add(object[] args)
		{
			this.SetPage(Page.NewOpt, false);
		}


		private void FolderBrowser(object[] args)
		{
			this.SetPage(Page.FolderBrowser, true);
		}


		/// <summary>
		/// Reloads whichever page is active; for FolderBrowser this rebuilds the listing.
		/// </summary>
		private void Refresh(object[] args)
		{
			this.SetPage(activePage, true);
		}


		/// <summary>
		/// Going back always reloads the installed list.
		/// </summary>
		private void Back(object[] args)
		{
			SetPage(Page.Installed, true);
		}


		private void Config(object[] args)
		{
			SetPage(Page.Config, true);
		}

		/// <summary>
		/// Cancel steps back one level, from folder browser to config and from config to new
		/// options; on other pages the base handles it.
		/// </summary>
		protected override void OnCancel()
		{
			switch (activePage)
			{
				case Page.Config:
					SetPage(Page.NewOpt, false);
					break;
				case Page.FolderBrowser:
					SetPage(Page.Config, false);
					break;
				default:
					base.OnCancel();
					break;
			}

		}

		/// <summary>
		/// Accept behaves exactly like Apply.
		/// </summary>
		protected override void OnAccept()
		{
			OnApply();
		}


		/// <summary>
		/// From the folder browser, the chosen path goes into the stored config row. From config,
		/// the grid edit is ended, the data set refreshed and the config serialized, in that order,
		/// before the new-options grid is rebuilt. Other pages go to the base.
		/// </summary>
		protected override void OnApply()
		{
			switch (activePage)
			{
				case Page.FolderBrowser:
					this.confPaths.AddNewPath(currRow, dirBrowser.NewPath);
					SetPage(Page.Config, false);
					break;
				case Page.Config:
					this.confPaths.EndEdit();
					this.confPaths.RefreshDataSet();
					this.userConfigSerializer.Serialize(this, this.config);
					// loadNew true runs NewOpt.CreateGrid again, which searches the configured
					// option paths afresh.
					SetPage(Page.NewOpt, true);
					break;
				default:
					base.OnApply();
					break;
			}
		}


		/// <summary>
		/// SearchIndex runs first, then the checks run in order. A disallowed entry, an entry
		/// already marked, or a missing uninstall path each end with an info message. Only when
		/// every check passes does a Yes/No dialog appear, and OnAnswerStartUninstall handles its
		/// answer.
		/// </summary>
		private void Deinstall(object[] args)
		{
			installedOpt.SearchIndex();

			// check if it is allowed to deinstall
			if (!installedOpt.CheckAllowedToUninstall()) 
			{
				dialogNotAllowedToDeinstall = MessageHelper.SendInfo(Messages.TPNotAllowedToDeinstall);
				return;
			}

			if (!installedOpt.CheckState()) 
			{
				dialogAlreadySelToDeinstall = MessageHelper.SendInfo(Messages.TPAlreadySelToDeinstall);
			}
			else if (!installedOpt.UninstallPathExists()) 
			{
				dialogNotDeinstall = MessageHelper.SendInfo(Messages.DeinstallPathNotFound);
			}
			else 
			{
				// Seven answer slots with only the first and the last labelled; the handlers treat
				// index 0 as Yes and index 6 as No.
				dialogDataAreYouSureToDeinstall = MessageHelper.ShowDialog(Messages.MessageDeinstallSW, new string[] {"Yes", "", "", "","","","No"});
				this.dialogDataAreYouSureToDeinstall.Answered += new MessageEventHandler(OnAnswerStartUninstall);
			}
		}

		/// <summary>
		/// CheckState must run first, because it stores the row and folder that InstallPathExists
		/// and StartInstallation then use. An already prepared row or a missing Setup.exe ends with
		/// an info message; otherwise the confirmation dialog is shown.
		/// </summary>
		private void Install(object[] args)
		{	
			if (!newOpt.CheckState()) 
			{
				dialogAlreadySelToInstall = MessageHelper.SendInfo(Messages.TPAlreadySelToInstall);
				return;
			}
			if (!newOpt.InstallPathExists()) 
			{
				dialogNotInstall = MessageHelper.SendInfo(Messages.InstallPathNotFound);
			}
			else 
			{
				this.dialogDataAreYouSureToInstall = MessageHelper.ShowDialog(Messages.MessageInstallSW, new string[] {"Yes", "", "", "","","","No"});
				this.dialogDataAreYouSureToInstall.Answered += new MessageEventHandler(OnAnswerStartInstall);
			}
		}


		#endregion

		#region KRC4-Setup
		/// <summary>
		/// Takes the update source folder from the config. When CopyFiles.CheckSourceDirectory
		/// accepts it, CreateQuestion follows; otherwise nothing is shown.
		/// </summary>
		private void KrcSetup()
		{
			copyFiles = new CopyFiles();
			sourcePathKRCUPD = config.KrcUpdPath;
			
			if (copyFiles.CheckSourceDirectory(sourcePathKRCUPD))
			{
				// Ask if the update should be prepared
				CreateQuestion();
			}
		}
		
		/// <summary>
		/// Creates panel1, which fills the control with 3 pixels of padding; OnConnection adds the
		/// child views to it later.
		/// </summary>
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.DockPadding.All = 3;
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(608, 456);
			this.panel1.TabIndex = 2;
			// 
			// InstallTech
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.panel1});
			this.Name = "InstallTech";
			this.Size = new System.Drawing.Size(608, 456);
			this.ResumeLayout(false);

		}
		#endregion

		#region CreateDialog
		/// <summary>
		/// Shows the update confirmation with the version number as its parameter when
		/// ReadSetupFile succeeds; otherwise sends an info that names the source folder.
		/// </summary>
		public void CreateQuestion()
		{
			if (ReadSetupFile())
			{
				string[] answers = new string[] {"Yes", "", "", "","","","No"};
				this.dialogDataAreYouSureToInstallKrcUpd = MessageHelper.ShowDialog(
					Messages.MessageInstallKrc, answers, versionNr);
				this.dialogDataAreYouSureToInstallKrcUpd.Answered += 
					new MessageEventHandler(OnAnswerStartUpdateDialog);
			}
			else
			{
				noKrcSoftware = MessageHelper.SendInfo(Messages.NoKrcSoftware,
					this.sourcePathKRCUPD);
			}
		}

		/// <summary>
		/// Returns true only when Version.ini exists in the source folder and its Version section
		/// has a non-empty Name. versionNr then takes the Version key, which may itself be empty.
		/// Example: Name=X and Version=2.1 give true and "2.1"; an empty Name gives false and
		/// leaves versionNr empty.
		/// </summary>
		public bool ReadSetupFile()
		{
			string versionFilePath = Path.Combine(this.sourcePathKRCUPD, "Version.ini");
			versionNr = string.Empty;
			if (File.Exists(versionFilePath))
			{
				ReadIniFile ini = new ReadIniFile(versionFilePath);
				if(ini.Exists)
				{
					if (ini["Version","Name"].Length > 0)
					{
						this.versionNr= ini["Version","Version"];
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Answer index 0 (Yes) starts PrepareUpdate as an asynchronous delegate call, so the
		/// handler returns at once; index 6 (No) or any other index does nothing. The field is
		/// cleared in every case.
		/// </summary>
		protected void OnAnswerStartUpdateDialog(object sender, MessageEventArgs ea)
		{
			switch (this.dialogDataAreYouSureToInstallKrcUpd.Answer)
			{
				case 6://No
					//do nothing
					break;

				case 0://Yes
					StartUpdate starter = new StartUpdate(PrepareUpdate);
					starter.BeginInvoke(null,null);
					break;
			}
			this.dialogDataAreYouSureToInstallKrcUpd = null;
		}

		/// <summary>
		/// Reads the copy destination from the CDCopyDir value of a machine registry key and does
		/// nothing when the key is absent. While CopyFiles counts the files and copies them to the
		/// destination and to a fixed local backup folder, a state message shows progress. On
		/// success it creates a shortcut to the destination's Setup.exe, logs the event and
		/// switches the controller to cold start, telling the operator so.
		/// </summary>
		public void PrepareUpdate()
		{
			RegistryKey verInfo=Registry.LocalMachine.OpenSubKey(@"SOFTWARE\LANDALIA Roboter GmbH\Version");
			if (verInfo != null)
			{
				String destPath = verInfo.GetValue("CDCopyDir").ToString();
				verInfo.Close();
				String localCopyPath = @"D:\KRC1_CD_Backup";
				
				// The progress message starts at "0" and is stored on copyFiles before counting
				// and copying; it is removed afterwards, whether or not the copy succeeded.
				copyFiles.copyProgressMessage = MessageHelper.SendState(Messages.CopyFilesInProgress,"0");
				copyFiles.CountFiles(sourcePathKRCUPD);
				bool result = copyFiles.AllProcesses(sourcePathKRCUPD,destPath, localCopyPath);
				copyFiles.copyProgressMessage.Remove();

				if (result)
				{	
					string appName = Path.Combine(destPath, "Setup.exe");
					bool linkCreated = copyFiles.CreateLink(appName, robot);
					if (linkCreated)
					{
						MessageHelper.WriteLog(LogMessages.SetupPrepared);
						updatePreparedReboot = MessageHelper.SendInfo(Messages.UpdatePreparedColdBoot);
						// Only this branch changes the start type; a failed copy or shortcut
						// leaves it as it was.
						robot.PowerManagement.StartType = PowerStartTypes.ColdStart;
					}					
					else
					{
						MessageHelper.SendInfo(Messages.FailedToCreateShortcut);
					}
				}	
			}
		}
		#endregion		

		#region Startet the Deinstall Starter
		
		/// <summary>
		/// Yes (0) starts DeinstallOpt as an asynchronous delegate call; No (6) does nothing; the
		/// dialog field is cleared in either case.
		/// </summary>
		protected void OnAnswerStartUninstall(object sender, MessageEventArgs ea)
		{
			switch (this.dialogDataAreYouSureToDeinstall.Answer)
			{
				case 6://No
					//do nothing
					break;

				case 0://Yes
					StartUninstall starter = new StartUninstall(DeinstallOpt);
					starter.BeginInvoke(null,null);
					break;
			}
			this.dialogDataAreYouSureToDeinstall = null;

		}

		/// <summary>
		/// Runs on the asynchronous delegate call, not on the thread that handled the dialog.
		/// </summary>
		private void DeinstallOpt()
		{
			this.installedOpt.StartUninstall();					 
		}


		#endregion

		#region Startet the Installation

		/// <summary>
		/// Yes (0) starts InstallOpt asynchronously, No (6) does nothing, and the dialog field is
		/// cleared afterwards.
		/// </summary>
		protected void OnAnswerStartInstall(object sender, MessageEventArgs ea)	
		{	
			switch (this.dialogDataAreYouSureToInstall.Answer)
			{
					
				case 6://No
					//do nothing
					break;

				case 0://Yes
					StartInstall starter = new StartInstall(InstallOpt);
					starter.BeginInvoke(null,null);
					break;
			}
			this.dialogDataAreYouSureToInstall = null;
			
		}
		
		private void InstallOpt()
		{
			newOpt.StartInstallation();	
		}


		#endregion

		/// <summary>
		/// Retitles the plug-in and relabels the child views; the null checks cover a language
		/// change that arrives before OnConnection has created them.
		/// </summary>
		protected override void OnNewLanguage()
		{
			base.OnNewLanguage();
			this.Text = this.GetLanguageString("InstallTech") + " (InstallTech)";

			if (this.newOpt!=null && this.installedOpt!=null && this.confPaths!=null)
			{
				this.newOpt.OnLanguageChanged();
				this.installedOpt.OnLanguageChanged();
				this.confPaths.OnLanguageChanged();
			}
		}

		public string GetLanguageString(string key)
		{
			return LanguageHelper.GetLanguageString(key);
		}
	}


	#region MessageHelper, LanguageHelper

	/// <summary>
	/// Static bridge to the language service; until OnConnection sets krcModel, every lookup
	/// returns the key itself unchanged.
	/// </summary>
	internal sealed class LanguageHelper
	{
		internal static IKRCModel krcModel;
		internal static string moduleName;

		private LanguageHelper()
		{
		}

		internal static string GetLanguageString(string key)
		{
			if (null == krcModel)
			{
				return key;
			}

			return krcModel.Language.GetLanguageString(moduleName, key);
		}
	}

	/// <summary>
	/// Builds and posts messages, dialogs and log entries, each tagged "INT", with the enum value
	/// as its number and the enum name as its text. OnConnection must set krcModel first, because
	/// every method dereferences it.
	/// </summary>
	internal sealed class MessageHelper
	{
		internal static IKRCModel krcModel;

		private MessageHelper()
		{
		}

		internal static MessageData CreateInfo(Messages id, params string[] parameter)
		{
			return krcModel.Messages.CreateMessage(MessageData.MessageTypes.Info, "INT",
				(int)id, "InstallTech", id.ToString(), parameter);
		}

		internal static MessageData CreateState(Messages id, params string[] parameter)
		{
			return krcModel.Messages.CreateMessage(MessageData.MessageTypes.State, "INT",
				(int)id, "InstallTech", id.ToString(), parameter);
		}

		internal static MessageData SendState(Messages id, params string[] parameter)
		{
			return krcModel.Messages.Add(MessageHelper.CreateState(id, parameter));
		}

		internal static DialogData CreateDialog(Messages id, params string[] answers)
		{
			return krcModel.Messages.CreateDialog("INT",
				(int)id, "InstallTech", id.ToString(), answers);
		}

		/// <summary>
		/// Buttons with blank labels are disabled; for {"Yes","","","","","","No"} only slots 0 and
		/// 6 are enabled. boolParameter holds one false entry per parameter.
		/// </summary>
		internal static DialogData CreateDialog(Messages id, string[] answers, params string[] parameter)
		{
			bool[] boolParameter = new Boolean[parameter.Length];

			// OK, JA, ... Antworten ausgrauen?!
			bool[] buttonEnable = new Boolean[answers.Length];
			for (int i = 0; i < answers.Length; i++)
			{
				if (answers[i].Trim().Length != 0)
					buttonEnable[i] = true;
			}
            
			return krcModel.Messages.CreateDialog(MessageData.MessageTypes.DialogIconQuestion, "INT",
				(int)id, "InstallTech", id.ToString(), answers, buttonEnable, parameter, boolParameter, System.DateTime.Now);
		}

		internal static MessageData SendInfo(Messages id, params string[] parameter)
		{
			return krcModel.Messages.Add(MessageHelper.CreateInfo(id, parameter));
		}

		internal static DialogData ShowDialog(Messages id, params string[] answers)
		{
			// The posted message is cast back to DialogData so that callers can attach an Answered
			// handler.
			return (DialogData)krcModel.Messages.Add(MessageHelper.CreateDialog(id, answers));
		}

		internal static DialogData ShowDialog(Messages id, string[] answers, params string[] parameter)
		{
			return (DialogData)krcModel.Messages.Add(MessageHelper.CreateDialog(id, answers, parameter));
		}

		internal static LogData CreateLog(LogMessages id, params string[] parameter)
		{
			// Convert.ToUInt32 turns the enum into its number (SetupPrepared gives 2), and
			// Convert.ToString gives its name.
			return krcModel.LogBook.CreateLog(LogData.LogClasses.Operator, LogData.LogTypes.LogFile,
				"INT", Convert.ToUInt32(id, System.Globalization.CultureInfo.CurrentCulture), "InstallTech",
				Convert.ToString(id, System.Globalization.CultureInfo.CurrentCulture), parameter);
		}

		internal static void WriteLog(LogMessages id, params string[] parameter)
		{
			krcModel.LogBook.Add(MessageHelper.CreateLog(id, parameter));
		}
	}

	#endregion
}
