/*
 * Replaces an installation directory with a copy of a setup source, then puts a shortcut to that
 * setup into the common startup folder. AllProcesses checks the source and moves the old
 * destination aside to a backup path. It then recreates the destination, fills it through the
 * mutual recursion of CopyProcess and CopyDir, and deletes the backup only when every step
 * succeeded. Progress is shown as copyCounter against counter, so CountFiles must be run over the
 * same source first. CreateLink parks the startup folder's contents in c:\krclinks and leaves only
 * desktop.ini and the setup shortcut there. Most failures are sent through MessageHelper and
 * returned as false.
 */
namespace BelneVel.InstallTech
{
	using System;
	using System.IO;
	using System.Globalization;
	using Microsoft.Win32;
	using BelneVel.KRCModel.Messages;
	using BelneVel.KRCModel.Robot;

	public class CopyFiles
	{
		private const string krcLinksPath = "c:\\krclinks";
		private const string LinkName = "shortcut to setup.exe.lnk";

		/// <summary>
		/// Holds the total number of files plus directories under the source, summed by CountFiles,
		/// and serves as the denominator for progress. It is only ever increased, so a second count
		/// on the same instance adds to the first.
		/// </summary>
		private	int	counter;
		/// <summary>
		/// Running count of entries handled, in the same units as counter: CopyProcess adds each
		/// directory's files and CopyDir adds its subdirectories.
		/// </summary>
		private	int	copyCounter;
		/// <summary>
		/// Last percentage shown; a new message is sent only once progress passes it by more than
		/// one point.
		/// </summary>
		private	int	oldPercent;

		private IRobot              robot;
		private string              setupExePath;
		internal MessageData		copyProgressMessage;

		//______________________________________
		// Messages

		//Error Messages
		private MessageData	sourceNotValid;
		private MessageData	directoryFailedToCreate;
		private MessageData	directoryFailedToDelete;
		private MessageData	pleaseDeleteDir;
		private MessageData	errorCopyFiles;
		private MessageData	errorMoveDir;
		private MessageData	errorMoveFiles;
		private MessageData	copyFilesSuccess;

		//______________________________________
		// end of Messages

		internal CopyFiles()
		{

		}

		/// <summary>
		/// Each level adds its own files and immediate subdirectories, then descends into them.
		/// Example: a source with 3 files and one subfolder holding 2 files gives 3 + 1 + 2 = 6.
		/// </summary>
		public void CountFiles(string copySourceDir)
		{
			string[] copyfilenames = Directory.GetFiles(copySourceDir);
			counter += copyfilenames.Length;

			string[] directoryNames = Directory.GetDirectories(copySourceDir);
			counter += directoryNames.Length;

			foreach(string directoryname in directoryNames)
			{
				CountFiles(directoryname);
			}
		}

		/// <summary>
		/// Once the source is found valid, the old destination is moved aside to newPath, then
		/// recreated empty and filled.
		/// newPath is deleted only after a full copy, so on any earlier failure the previous
		/// contents remain under newPath.
		/// </summary>
		internal bool AllProcesses(string sourcePath, string destinationDirectory, string newPath)
		{
			bool OperationResult;

			if(!CheckSourceDirectory(sourcePath))
			{
				return false;
			}

			// If the destination does not exist yet, MoveDirectory has nothing to move and reports
			// success.
			if(!MoveDirectory(destinationDirectory,newPath))
			{
				return false;
			}

			if(!CreateDirectory(destinationDirectory))
			{
				return false;
			}

			OperationResult = CopyProcess(sourcePath, destinationDirectory);

			if(!OperationResult)
			{
				return false;
			}

			if(!DeleteDirectory(newPath))
			{
				return false;
			}

			return true;
		}

		internal bool CheckSourceDirectory(string copySourceDir)
		{
			bool SourceExist = Directory.Exists(copySourceDir);

			if (!SourceExist)
			{
				this.sourceNotValid = MessageHelper.SendInfo(Messages.SourceNotValid,new string[]{copySourceDir});
				return false;
			}

			// Only the top level is searched, and both Setup.exe and Setup.ins must be present;
			// otherwise the same SourceNotValid message is sent as for a missing directory.
			bool SourceValid = (Directory.GetFiles(copySourceDir, "Setup.exe").Length > 0) && (Directory.GetFiles(copySourceDir, "Setup.ins").Length > 0);

			if(!SourceValid)
			{
				this.sourceNotValid = MessageHelper.SendInfo(Messages.SourceNotValid, new string[]{copySourceDir});
				return false;
			}

			return true;
		}

		private bool CreateDirectory(string destinationDir)
		{
			// An existing directory is removed with its contents first, so the copy starts from an
			// empty folder; a failed delete has already sent its own messages.
			if (Directory.Exists(destinationDir))
			{
				if (!DeleteDirectory(destinationDir))
				{
					return false;
				}
			}

			try
			{
				Directory.CreateDirectory(destinationDir);
			}
			catch (IOException ee)
			{
				// Only IOException is caught here; other exceptions from CreateDirectory reach the
				// caller.
				this.directoryFailedToCreate = MessageHelper.SendInfo(Messages.DirectoryFailedToCreate, new string[]{destinationDir, ee.ToString()});
				return false;
			}

			return true;
		}

		private bool CopyProcess(string sourceDir, string destinationDir)
		{
			// Copy the files.
			string[] fileNames = Directory.GetFiles(sourceDir);

			// Files are counted before copying, so the percentage that CopyDir then refreshes
			// already includes this directory's files.
			copyCounter += fileNames.Length;

			foreach (string fileName in fileNames)
			{
				FileInfo fi = new FileInfo(fileName);
				string FullDestinationPath = System.IO.Path.Combine(destinationDir, fi.Name);
				

				try
				{
					bool status = CopyFile(fileName, FullDestinationPath);
					if(!status)
					{
						return false;
					}
				}
				catch(Exception ee)
				{
					this.errorCopyFiles = MessageHelper.SendInfo(Messages.ErrorCopyFiles, new string[]{ee.ToString()});
					return false;
				}
			}

			// CopyDir handles the subdirectories and calls back into CopyProcess, so the tree is
			// copied depth-first and the first failure unwinds every level with false.
			bool CopyDirOK = CopyDir(sourceDir, destinationDir);

			if(!CopyDirOK)
			{
				return false;
			}

			return true;
		}

		private bool CopyDir(string sourceDir, string destinationDir)
		{
			// Recursively copy all subdirectories with same name as
			// was given in the source directory.
			string[] subDirs = Directory.GetDirectories(sourceDir);

			copyCounter += subDirs.Length;

			// Called once for each directory visited, after its files and subdirectories have both
			// been counted. Example: counter 200 and copyCounter 50 give 25 percent.
			RefreshMessage();

			foreach (string subDir in subDirs)
			{
				DirectoryInfo di = new DirectoryInfo(subDir);
				string FullDestinationPath = System.IO.Path.Combine(destinationDir, di.Name);

				// The target folder is created before recursing because File.Copy writes directly
				// into it and does not create missing directories.
				Directory.CreateDirectory(FullDestinationPath);

				bool CopyOK = CopyProcess(subDir,FullDestinationPath);

				if(!CopyOK)
				{
					return false;
				}
			}
			return true;
		}

		private bool CopyFile(string strSrcFileName, string strDesFileName)
		{
			try 
			{
				// File.Copy without the overwrite flag throws if the target file already exists;
				// that exception becomes an ErrorCopyFiles message.
				File.Copy(strSrcFileName, strDesFileName);
				// Resets attributes such as read-only that File.Copy carries over from the source,
				// so the copied tree can later be moved or deleted by DeleteDirectory.
				File.SetAttributes(strDesFileName, FileAttributes.Normal);
				return true;
			}
			catch (Exception ee) 
			{
				this.errorCopyFiles = MessageHelper.SendInfo(Messages.ErrorCopyFiles, new string[]{ee.ToString()});
				return false;
			}
		}
		
		private void RefreshMessage()
		{
			// The percentage is an integer and is truncated. Example: counter 300 and copyCounter
			// 101 give 10100 / 300 = 33. The condition lets only steps of two or more points
			// through, so with oldPercent 33 the next message appears at 35.
			int percent = (copyCounter * 100)/counter;
			if(percent > oldPercent + 1)
			{
				// copyProgressMessage must already hold a message before the first refresh; it is
				// never assigned a first value here.
				this.copyProgressMessage.Remove();
				// The previous state message is removed before the new one is sent, so only one
				// progress line is visible.
				this.copyProgressMessage = MessageHelper.SendState(Messages.CopyFilesInProgress,
					new string[]{
						percent.ToString(CultureInfo.CurrentCulture)});
				oldPercent = percent;
			}
		}

		/// <summary>
		/// A missing directory counts as success. On failure two messages are sent: the error
		/// itself and a request to check and delete the folder by hand.
		/// </summary>
		private bool DeleteDirectory(string path)
		{
			if(Directory.Exists(path))
			{
				try
				{
					Directory.Delete(path, true);
					return true;
				}
				catch(Exception ee)
				{
					this.directoryFailedToDelete = MessageHelper.SendInfo(Messages.DeletingDirectoryFailed, 
						new string[]{path,ee.ToString()});

					this.pleaseDeleteDir = MessageHelper.SendInfo(Messages.PleaseCheckAndDeleteDir,
						new string[]{path});
					return false;
				}	
			}
			return true;
		}

		private bool MoveDirectory(string sourcePath, string destinationPath)
		{
			// A missing source is not an error: there is nothing to move, and the method reports
			// success.
			if(Directory.Exists(sourcePath))
			{
				// Directory.Move fails when the target exists, so an older backup at the target is
				// deleted first.
				if(Directory.Exists(destinationPath))
				{
					if(!DeleteDirectory(destinationPath))
					{
						
						return false;
					}
				}

				try
				{
					Directory.Move(sourcePath, destinationPath);
					return true;
				}
				catch(IOException ee)
				{
					this.errorMoveDir = MessageHelper.SendInfo(Messages.ErrorMoveDirectory, 
						new string[]{sourcePath,destinationPath,ee.ToString()});
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// The parameter order is destination first, source second, which is the reverse of
		/// File.Move.
		/// </summary>
		private bool MoveFiles(string destinationPath, string sourcePath)
		{

			try
			{
				File.Move(sourcePath, destinationPath);
			}
			catch(Exception ee)
			{
				this.errorMoveFiles = MessageHelper.SendInfo(Messages.ErrorMoveFiles, new string[]{ee.ToString()});
				return false;
			}
			return true;
		}
	
		internal bool CreateLink(string sourcePath, IRobot robot)
		{

			// The success state message stays visible while the autostart folder is rebuilt and is
			// removed once PrepareShortcut returns.
			copyFilesSuccess = MessageHelper.SendState(Messages.CopyFilesSuccess, new string[]{});
		
			setupExePath = sourcePath;
			this.robot = robot;
			// Any earlier contents of c:\krclinks are removed first; if that fails, the startup
			// folder is left untouched.
			if (!DeleteDirectory(krcLinksPath))
			{
				return false;
			}
			bool createOK = PrepareShortcut();
			copyFilesSuccess.Remove();
			return createOK;
		}
		
		/// <summary>
		/// The current autostart contents are parked in krclinks. desktop.ini, where the folder had
		/// one, is brought back into the new empty folder, and only the setup shortcut is added.
		/// </summary>
		protected bool PrepareShortcut()  
		{
			string AutoStartDirectory = GetAutoStartDirectory();

			// An empty or blank result stops the process; a failed registry read has already sent
			// its message.
			if (AutoStartDirectory.Trim().Length == 0)
				return false;

			if (!MoveDirectory(AutoStartDirectory, krcLinksPath))
			{
				return false;
			}

			if (!CreateDirectory(AutoStartDirectory))
			{
				return false;
			}
			
			string FileName = "desktop.ini";
			string destinationPath = System.IO.Path.Combine(AutoStartDirectory, FileName);
			string sourcePath = System.IO.Path.Combine(krcLinksPath, FileName);

			// The file is moved back only when the old folder had one; a missing desktop.ini is
			// not an error.
			if(File.Exists(sourcePath) && !MoveFiles(destinationPath, sourcePath))
			{
				return false;
			}

			if (!CreateShortcut(setupExePath, AutoStartDirectory))
			{
				return false;
			}
			return true;
		}

		private string GetAutoStartDirectory()  
		{
			string AutoStartDirectory = string.Empty;
			try
			{
				// Reads the all-users startup folder from the Shell Folders key under
				// HKEY_LOCAL_MACHINE.
				RegistryKey reg = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders"); 
				if (reg != null)  
				{ 
					object commonStartup = reg.GetValue("Common Startup");
					reg.Close();
					// If the Common Startup value is missing, ToString throws, the catch sends the
					// message, and the empty string is returned.
					AutoStartDirectory = commonStartup.ToString(); 
				}
				else
				{
					MessageHelper.SendInfo(Messages.FailedToGetStartupPath, new string[] {AutoStartDirectory});
				}
			}
			catch(Exception ee)
			{
				MessageHelper.SendInfo(Messages.FailedToGetStartupPath, 
					new string[] {AutoStartDirectory, ee.ToString()});
			}

			return AutoStartDirectory;
		}

		private bool CreateShortcut(string setupExePath, string startupPath)
		{
			PrimaryInterOp.HmiShellLinkUtil.IShortcut Shortcut;
		
			try
			{
				Shortcut = new PrimaryInterOp.HmiShellLinkUtil.CShortcutClass();

				if(Shortcut == null)
				{
					MessageHelper.SendInfo(Messages.FailedToCreateShortcut, new string[]{setupExePath});
					return false;
				}

				
				Shortcut.Path = setupExePath;
				Shortcut.Arguments = @"-autosetup";
				// This check avoids a doubled backslash when the registry path already ends in
				// one, so C:\Startup\ and C:\Startup both give C:\Startup\shortcut to
				// setup.exe.lnk.
				if (startupPath.EndsWith("\\"))
				{
					Shortcut.Save(startupPath + LinkName);
				}
				else
				{
					Shortcut.Save(startupPath + "\\" + LinkName);
				}	
				
				Shortcut=null;

			}
			catch (Exception)
			{
				// Any failure while creating or saving the shortcut, including errors from
				// creating the COM object, is reported with the link name.
				MessageHelper.SendInfo(Messages.FailedToCreateShortcut, new string[]{LinkName});
				return false;
			}
			return true;
		}
	}
}
