/*
 * Tests of the installed-options page: each test writes registry values with SetValues, before or
 * after Start, and reads the grid back through Rows as "name|version|state" strings. The plug-in
 * is driven with ExecuteCommand, and the checks cover the soft key bar, the title, the cell texts
 * and the message keys shown. The uninstall tests answer the message box with Answer and then poll
 * with WaitFor until the page changes.
 */
namespace BelneVel.InstallTech.Tests
{
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using BelneVel.PlugIn;
	using Xunit;

	public class InstalledOptionsTests : TestPanel
	{
		[Fact]
		public void InstalledPageListsEachOptionOnceWithVersionAndState()
		{
			SetValues(@"SOFTWARE\LANDALIA Roboter GmbH\Options\Gripper", "Name", "Gripper", "Version", "1.2", "DLL", "/none.dll");
			SetValues(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\Conveyor",
				"LandaliaOption", "1", "Name", "Conveyor", "DisplayVersion", "3.0");
			// This Uninstall entry has no LandaliaOption value, unlike Conveyor, and the test
			// asserts that it is left out of the list.
			SetValues(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\Editor", "Name", "Editor", "DisplayVersion", "9");
			// Gripper also appears in this value, so the Assert.Single calls below check that an
			// option named in two places still gets only one row.
			SetValues(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "LANDALIA_SUP", "Gripper;1.2");

			this.Start();

			string[] rows = Rows(this.Page<InstalledOpt>());
			Assert.Single(rows, "Gripper|1.2|Installed");
			Assert.Single(rows, "Conveyor|3.0|Installed");
			Assert.DoesNotContain(rows, row => row.StartsWith("Editor"));
			Assert.Equal("skMain", this.PlugIn.SoftKeyBar);
			Assert.Equal("InstallTech - Installed options", this.PlugIn.Text);
		}

		[Fact]
		public void RefreshAndBackRebuildTheInstalledPageFromTheRegistry()
		{
			this.Start();
			// The key is written after Start, so Welder can only show up once Refresh has rebuilt
			// the page.
			SetValues(@"SOFTWARE\LANDALIA Roboter GmbH\Options\Welder", "Name", "Welder", "Version", "2.0");
			this.PlugIn.ExecuteCommand(Refresh);
			Assert.Contains("Welder|2.0|Installed", Rows(this.Page<InstalledOpt>()));

			this.PlugIn.ExecuteCommand(NewOption);
			Assert.Equal("skInstall", this.PlugIn.SoftKeyBar);
			// Painter is added while the install soft keys are showing; finding it after Back
			// proves that Back rebuilds the page from the registry.
			SetValues(@"SOFTWARE\LANDALIA Roboter GmbH\Options\Painter", "Name", "Painter", "Version", "1");
			this.PlugIn.ExecuteCommand(Back);
			Assert.Equal("skMain", this.PlugIn.SoftKeyBar);
			Assert.Contains("Painter|1|Installed", Rows(this.Page<InstalledOpt>()));
		}

		[Fact]
		public void ALanguageChangeShowsTheNewTexts()
		{
			// Before any plug-in is connected, a language change only renames the title.
			typeof(InstallTech).Assembly.GetType("BelneVel.InstallTech.LanguageHelper")
				.GetField("krcModel", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			InstallTech unconnected = new InstallTech(DispMode.Normal, CmdBarMode.Prog);
			unconnected.NewLanguage();
			Assert.Equal("InstallTech (InstallTech)", unconnected.Text);

			string texts = Path.Combine(this.Root, "texts");
			Directory.CreateDirectory(texts);
			// The texts file is copied into the test's own folder so that it can be overwritten
			// below without touching the file in Bin.
			File.Copy(Path.Combine(Bin, "InstallTech.texts"), Path.Combine(texts, "InstallTech.texts"));
			SetValues(@"SOFTWARE\LANDALIA Roboter GmbH\Options\Sander", "Name", "Sander", "Version", "4");
			this.StartWithTexts(texts);

			File.WriteAllText(Path.Combine(texts, "InstallTech.texts"),
				"InstallTech=Software-Optionen\nName=Bezeichnung\nInstalled=Installiert\nlblCaptionKrcUpd=KRC-Updatepfad\n");
			this.Model.Language.Reload();
			// Reload alone does not change the page; NewLanguage then carries the new texts to the
			// title, the header cell, the state column and the ConfigPaths page.
			this.PlugIn.NewLanguage();

			Assert.Equal("Software-Optionen (InstallTech)", this.PlugIn.Text);
			InstalledOpt page = this.Page<InstalledOpt>();
			Assert.Equal("Bezeichnung", page[0, 1].Text);
			Assert.Contains("Sander|4|Installiert", Rows(page));
			Assert.Contains("KRC-Updatepfad", Rows(this.Page<ConfigPaths>()));
			SelectRow(page, "Sander");
			this.PlugIn.ExecuteCommand(Uninstall);
			// Sander has no DLL value, so Uninstall gives this key; a language change does not
			// alter the message key.
			Assert.Equal("DeinstallPathNotFound", this.MessageKeys().Last());
		}

		[Fact]
		public void UninstallYesRunsTheOptionLibraryAndMarksTheOptionPrepared()
		{
			string option = this.MakeFolder();
			string library = BuildOptionLibrary(option, "Cutter.dll");
			AddRunOnceScript(option, "uninstall.sh");
			SetValues(@"SOFTWARE\LANDALIA Roboter GmbH\Options\Cutter", "Name", "Cutter", "Version", "5.1", "DLL", library);
			this.Start();
			InstalledOpt page = this.Page<InstalledOpt>();
			// The count is taken before Uninstall so that the check below sees exactly one new
			// run-once entry.
			int runOnce = RunOnceCount();

			SelectRow(page, "Cutter");
			this.PlugIn.ExecuteCommand(Uninstall);
			this.Answer("MessageDeinstallSW", 0);

			WaitFor(() => Rows(page).Contains("Cutter|5.1|Uninstall prepared"));
			Assert.Equal(runOnce + 1, RunOnceCount());
			// After Refresh the state still reads "Uninstall prepared", so it is rebuilt from
			// stored data and not only from the earlier on-screen row.
			this.PlugIn.ExecuteCommand(Refresh);
			Assert.Contains("Cutter|5.1|Uninstall prepared", Rows(page));
			SelectRow(page, "Cutter");
			this.PlugIn.ExecuteCommand(Uninstall);
			Assert.Equal("TPAlreadySelToDeinstall", this.MessageKeys().Last());
		}

		[Fact]
		public void UninstallThatTakesTheOptionsEntryAwayRebuildsTheGridWithoutIt()
		{
			// The option's uninstall.sh removes Drill's own Options key from the Mono registry
			// store, so after the uninstall the option has no entry left to list.
			string option = this.MakeFolder("uninstall.sh=rm -r \"$MONO_REGISTRY_PATH/LocalMachine/software/landalia roboter gmbh/options/drill\"\n");
			string library = BuildOptionLibrary(option, "Drill.dll");
			SetValues(@"SOFTWARE\LANDALIA Roboter GmbH\Options\Drill", "Name", "Drill", "Version", "3", "DLL", library);
			this.Start();
			InstalledOpt page = this.Page<InstalledOpt>();

			SelectRow(page, "Drill");
			this.PlugIn.ExecuteCommand(Uninstall);
			this.Answer("MessageDeinstallSW", 0);

			WaitFor(() => !Rows(page).Contains("Drill|3|Installed"));
			// Once the Installed row is gone, the rebuilt grid must hold no Drill row at all, not
			// even one marked prepared.
			Assert.DoesNotContain(Rows(page), row => row.StartsWith("Drill"));
		}

		[Fact]
		public void UninstallIsRefusedForNoremoveAndAMissingLibrary()
		{
			SetValues(@"SOFTWARE\LANDALIA Roboter GmbH\Options\Base", "Name", "Base", "Version", "1", "Noremove", 1, "DLL", "/x.dll");
			SetValues(@"SOFTWARE\LANDALIA Roboter GmbH\Options\Orphan", "Name", "Orphan", "Version", "1",
				"DLL", Path.Combine(this.Root, "missing.dll"));
			this.Start();
			InstalledOpt page = this.Page<InstalledOpt>();

			SelectRow(page, "Base");
			this.PlugIn.ExecuteCommand(Uninstall);
			SelectRow(page, "Orphan");
			this.PlugIn.ExecuteCommand(Uninstall);

			// Noremove set to 1 and a DLL path that does not exist are each refused, and the two
			// keys appear once each, in order.
			Assert.Equal(new[] { "TPNotAllowedToDeinstall", "DeinstallPathNotFound" }, this.MessageKeys());
		}
	}
}
