/*
 * Exercises the new-options page in three ways: listing Setup.exe folders found under the
 * configured option paths, installing a selected option after a Yes answer, and editing the search
 * paths on the config page by typing or through the folder browser. Each test starts the plug-in,
 * opens the list with the NewOption command and reads grid rows as their cells joined by "|".
 */
namespace BelneVel.InstallTech.Tests
{
	using System.IO;
	using System.Linq;
	using BelneVel.FileSys;
	using Xunit;

	public class NewOptionsTests : TestPanel
	{
		[Fact]
		public void NewOptionsPageListsSetupFoldersOneLevelDownWithTheirNames()
		{
			// A configured path that itself holds Setup.exe is listed, and its Option value is
			// shown in preference to Name.
			string top = this.MakeFolder("Setup.exe", "Version.ini=[Version]\nOption=Top Option\nName=Unused\nVersion=1.0\n");
			// Section and key names are matched ignoring case and surrounding spaces. deep/deeper
			// sits two levels down and is not listed, hence three rows.
			string parent = this.MakeFolder("named/Setup.exe", "named/Version.ini=[ version ]\n NAME = Named \n version = 2.0\n",
				"plain/Setup.exe", "deep/deeper/Setup.exe");
			this.SaveConfig(null, top, parent);
			this.Start();

			this.PlugIn.ExecuteCommand(NewOption);

			string[] rows = Rows(this.Page<NewOpt>());
			Assert.Equal(3, rows.Length);
			Assert.Contains("Top Option|1.0|" + top, rows);
			Assert.Contains("Named|2.0|" + Path.Combine(parent, "named"), rows);
			// Without Version.ini, the folder name fills the first cell and the version cell stays
			// empty.
			Assert.Contains("plain||" + Path.Combine(parent, "plain"), rows);
		}

		[Fact]
		public void InstallYesRunsSetupAndMarksTheOptionPrepared()
		{
			string option = this.MakeFolder("Version.ini=[Version]\nOption=Plotter\nVersion=7\n");
			// Setup.exe here is the copied runonce.sh made executable, so answering Yes actually
			// runs a process.
			AddRunOnceScript(option, "Setup.exe");
			string other = this.MakeFolder("Setup.exe", "Version.ini=[Version]\nOption=Other\n");
			this.SaveConfig(null, option, other);
			this.Start();
			this.PlugIn.ExecuteCommand(NewOption);
			NewOpt page = this.Page<NewOpt>();

			SelectRow(page, "Plotter");
			this.PlugIn.ExecuteCommand(Install);
			this.Answer("MessageInstallSW", 0);
			SelectRow(page, "Other");

			WaitFor(() => Rows(page).Contains("Plotter|7|Install prepared"));
			this.PlugIn.ExecuteCommand(Refresh);
			Assert.Contains("Plotter|7|Install prepared", Rows(page));
			SelectRow(page, "Plotter");
			this.PlugIn.ExecuteCommand(Install);
			// An option already marked as prepared is refused when Install is pressed for it a
			// second time.
			Assert.Equal("TPAlreadySelToInstall", this.MessageKeys().Last());
		}

		[Fact]
		public void ConfigOkSavesTheEditedPathsAndSearchesThem()
		{
			string option = this.MakeFolder("Setup.exe", "Version.ini=[Version]\nOption=Typed\n");
			string update = this.MakeFolder();
			this.Start();
			this.PlugIn.ExecuteCommand(NewOption);
			this.PlugIn.ExecuteCommand(ConfigKey);
			ConfigPaths page = this.Page<ConfigPaths>();
			string[] defaults = Rows(page).TakeWhile(row => row.Length != 0).ToArray();
			Assert.Equal(new[] { @"C:\KRC\UTIL\USERGROUP15\", @"D:\LANDALIA_OPT\" }, defaults.Skip(defaults.Length - 2));

			// Row 1 holds the first option path. The second-to-last row holds the KRC update path,
			// as the reload below confirms.
			page[1, 1].Text = option;
			page[page.RowCount - 1, 1].Text = update;
			this.PlugIn.Accept();

			Assert.Equal("skInstall", this.PlugIn.SoftKeyBar);
			Assert.Contains("Typed||" + option, Rows(this.Page<NewOpt>()));
			this.Start();
			string[] saved = Rows(this.Page<ConfigPaths>());
			Assert.Equal(option, saved[0]);
			Assert.Equal(update, saved[saved.Length - 2]);
		}

		[Fact]
		public void BrowseOkWritesTheChosenFolderIntoTheSelectedRow()
		{
			string chosen = this.MakeFolder();
			this.SaveConfig(null, "/first", "/second");
			this.Start();
			this.PlugIn.ExecuteCommand(NewOption);
			this.PlugIn.ExecuteCommand(ConfigKey);
			ConfigPaths page = this.Page<ConfigPaths>();
			// Row 2, column 1 selects the "/second" entry, which the browser result then replaces.
			page.CurrentCell.MoveTo(2, 1);

			this.PlugIn.ExecuteCommand(Browse);
			Assert.Equal("skDirBrowser", this.PlugIn.SoftKeyBar);
			this.PlugIn.Controls[0].Controls.OfType<DirViewCtrl>().Single().PathSelect = chosen;
			this.PlugIn.Accept();

			Assert.Equal("skConfig", this.PlugIn.SoftKeyBar);
			Assert.Equal(new[] { "/first", chosen }, Rows(page).Take(2));
		}
	}
}
