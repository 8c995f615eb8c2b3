namespace BelneVel.InstallTech.Tests
{
	using Xunit;

	public class InstalledOptionsTests : TestPanel
	{
		[Fact]
		public void InstalledPageListsEachOptionOnceWithVersionAndState()
		{
			SetValues(@"SOFTWARE\LANDALIA Roboter GmbH\Options\Gripper", "Name", "Gripper", "Version", "1.2", "DLL", "/none.dll");
			SetValues(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\Conveyor",
				"LandaliaOption", "1", "Name", "Conveyor", "DisplayVersion", "3.0");
			SetValues(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\Editor", "Name", "Editor", "DisplayVersion", "9");
			SetValues(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "LANDALIA_SUP", "Gripper;1.2");

			this.Start();

			string[] rows = Rows(this.Page<InstalledOpt>());
			Assert.Single(rows, "Gripper|1.2|Installed");
			Assert.Single(rows, "Conveyor|3.0|Installed");
			Assert.DoesNotContain(rows, row => row.StartsWith("Editor"));
			Assert.Equal("skMain", this.PlugIn.SoftKeyBar);
			Assert.Equal("InstallTech - Installed options", this.PlugIn.Text);
		}
	}
}
