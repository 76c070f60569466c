/*
 * Tests the applet against a new temporary SQLite file for each test. They cover a save without
 * opening, an add followed by an update across reopenings, and a database that cannot be opened.
 * Save sets the radio choice, asserts success and joins every queued command.
 */
using System.IO;
using Welririx.Billing;
using Welririx.Core;
using Welririx.Security.Authentication;
using Xunit;

public class ManageAverageAnnualConsumptionAppletTests
{
	public ManageAverageAnnualConsumptionAppletTests()
	{
		// xUnit creates an instance for each test, so each test starts with its own empty file,
		// which SQLite opens as an empty database.
		AvgAnnualConsumptionSetup.ConnectionString = "Data Source=" + Path.GetTempFileName();
	}

	static ManageAverageAnnualConsumptionApplet Open(long agencyKey, out Result result)
	{
		ManageAverageAnnualConsumptionApplet applet = new ManageAverageAnnualConsumptionApplet { PagePath = "../../../../src" };
		result = applet.Open(new User { AgencyKey = agencyKey });
		return applet;
	}

	static string Save(ManageAverageAnnualConsumptionApplet applet, bool last12Months)
	{
		applet.ControlValues["rbLast12Months"] = last12Months;
		Assert.True(applet.OnSaveAverageAnnualConsumption().IsSuccess);
		// Commands are not cleared, so the result also contains the commands that Open queued.
		return string.Join("\n", applet.Page.Commands);
	}

	[Fact]
	public void SavingWithoutOpeningReturnsNullComponent()
	{
		Result result = new ManageAverageAnnualConsumptionApplet().OnSaveAverageAnnualConsumption();
		Assert.False(result.IsSuccess);
		Assert.StartsWith("NULL AvgAnnualConsumptionSetup component", result.Message);
	}

	[Fact]
	public void OpensAndSavesTheAgencysSetup()
	{
		Result result;
		ManageAverageAnnualConsumptionApplet applet = Open(1, out result);
		Assert.True(result.IsSuccess);
		Assert.Equal("Average Annual Consumption", applet.ViewTabTitle);
		Assert.Contains("id=\"rbLast12Months\" type=\"radio\"", applet.ViewPageHtml);
		Assert.Contains("id=\"rbLastCalendarYear\" type=\"radio\"", applet.ViewPageHtml);
		Assert.Empty(applet.Page.Commands);
		Assert.Equal("ShowMessageBox OK: The average annual consumption setup was added.\nSetPageState True", Save(applet, true));

		// The reopened applet shows the saved 12-month choice as checked attributes, and the
		// second save updates the row instead of adding one.
		applet = Open(1, out result);
		Assert.Equal("SetControlAttribute rbLast12Months checked=True\nSetControlAttribute rbLastCalendarYear checked=False\n"
			+ "ShowMessageBox OK: The average annual consumption setup was updated.\nSetPageState True", Save(applet, false));

		Assert.Equal(new[] { "SetControlAttribute rbLast12Months checked=False", "SetControlAttribute rbLastCalendarYear checked=True" },
			Open(1, out result).Page.Commands.ConvertAll(command => command.ToString()));
		// Agency 2 has no row, so Open queues nothing; setups are kept per agency.
		Assert.Empty(Open(2, out result).Page.Commands);
	}

	[Fact]
	public void UnreachableDatabaseFailsTheLoad()
	{
		// Replaces the temporary file set by the constructor; because the directory does not
		// exist, opening the connection raises a SqliteException.
		AvgAnnualConsumptionSetup.ConnectionString = "Data Source=/nonexistent/Welririx.db";
		Result result;
		Open(1, out result);
		Assert.False(result.IsSuccess);
		Assert.EndsWith("\nFailed to load AvgAnnualConsumptionSetup Collection in LoadAverageAnnualConsumptionSetup().", result.Message);
	}
}
