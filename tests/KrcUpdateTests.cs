/*
 * Drives the KRC update path end to end. A saved config points at a source folder, and registry
 * values name the copy target and the common startup folder. Starting the plug-in with parameter
 * "10" raises the install question without making the plug-in visible. Answering Yes copies the
 * source tree, replaces the startup links and requests a cold start. The second test covers the
 * refusals for an invalid source and for one without a KRC name.
 */
namespace BelneVel.InstallTech.Tests
{
	using System.IO;
	using System.Linq;
	using BelneVel.KRCModel.Messages;
	using BelneVel.KRCModel.Robot.PowerManagement;
	using Xunit;

	public class KrcUpdateTests : TestPanel
	{
		[Fact]
		public void UpdateYesCopiesTheTreeMakesTheAutostartLinkAndAsksForAColdStart()
		{
			string source = this.MakeFolder("Setup.exe", "Setup.ins", "Version.ini=[Version]\nName=KRC\nVersion=V8.7\n", "sub/data.txt");
			string target = this.MakeFolder("old.txt");
			string startup = this.MakeFolder("desktop.ini", "old.lnk");
			SetValues(@"SOFTWARE\LANDALIA Roboter GmbH\Version", "CDCopyDir", target);
			SetValues(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders", "Common Startup", startup);
			this.SaveConfig(source);

			this.Start("10");
			Assert.False(this.PlugIn.Visible);
			Assert.Contains("V8.7", this.Model.Messages.Items.OfType<DialogData>().Single().Text);
			this.Answer("MessageInstallKrc", 0);

			WaitFor(() => this.Model.Robot.StartType == PowerStartTypes.ColdStart);
			Assert.True(File.Exists(Path.Combine(target, "sub", "data.txt")));
			// The target is emptied before the copy, so files missing from the source, such as
			// old.txt, do not survive.
			Assert.False(File.Exists(Path.Combine(target, "old.txt")));
			Assert.False(Directory.Exists(@"D:\KRC1_CD_Backup"));
			// Links already in the startup folder are moved to c:\krclinks, which leaves only
			// desktop.ini and the new setup shortcut there.
			Assert.True(File.Exists(Path.Combine(@"c:\krclinks", "old.lnk")));
			Assert.Equal(new[] { "desktop.ini", "shortcut to setup.exe.lnk" },
				Directory.GetFiles(startup).Select(Path.GetFileName).OrderBy(name => name));
			string link = File.ReadAllText(Path.Combine(startup, "shortcut to setup.exe.lnk"));
			Assert.Contains("Path=" + Path.Combine(target, "Setup.exe"), link);
			Assert.Contains("Arguments=-autosetup", link);
			Assert.Equal("SetupPrepared", this.Model.LogBook.Items.Single().Key);
			Assert.Equal(new[] { "UpdatePreparedColdBoot" }, this.MessageKeys());
		}

		[Fact]
		public void UpdateIsRefusedWithoutSetupInsOrWithoutAVersionName()
		{
			this.SaveConfig(this.MakeFolder("Setup.exe", "Version.ini=[Version]\nName=KRC\n"));
			this.Start("10");
			Assert.Equal(new[] { "SourceNotValid" }, this.MessageKeys());

			// With Setup.ins present but no Name in Version.ini, the source passes the first check
			// and is refused as not KRC software instead.
			this.SaveConfig(this.MakeFolder("Setup.exe", "Setup.ins", "Version.ini=[Version]\nVersion=V8.7\n"));
			this.Start("10");
			Assert.Equal(new[] { "NoKrcSoftware" }, this.MessageKeys());

			// Setup.ins gone between the question and Yes: the target keeps its contents.
			string source = this.MakeFolder("Setup.exe", "Setup.ins", "Version.ini=[Version]\nName=KRC\n");
			string target = this.MakeFolder("old.txt");
			SetValues(@"SOFTWARE\LANDALIA Roboter GmbH\Version", "CDCopyDir", target);
			this.SaveConfig(source);
			this.Start("10");
			File.Delete(Path.Combine(source, "Setup.ins"));
			this.Answer("MessageInstallKrc", 0);
			// The source is checked again after Yes, so the deleted Setup.ins leads to
			// SourceNotValid, and the surviving old.txt shows the target was not cleared.
			WaitFor(() => this.MessageKeys().Contains("SourceNotValid"));
			Assert.True(File.Exists(Path.Combine(target, "old.txt")));
		}
	}
}
