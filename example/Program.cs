/*
 * Opens the applet for the agency key given as the first argument and prints its tab title, view
 * page URL and queued commands. If opening succeeds and a second argument is given, it saves with
 * the last-12-months choice set to whether that argument is "12". Exits 0 on success, else 1.
 */
using System;
using System.IO;
using Welririx.Billing;
using Welririx.Core;
using Welririx.Security.Authentication;
using Welririx.UI.Web;

class Program
{
	static int Main(string[] args)
	{
		ManageAverageAnnualConsumptionApplet applet = new ManageAverageAnnualConsumptionApplet();
		applet.PagePath = "src";
		// long.Parse throws if the first argument is missing or not a number, before any output.
		Result result = applet.Open(new User { AgencyKey = long.Parse(args[0]) });
		Console.WriteLine("Tab title: " + applet.ViewTabTitle);
		Console.WriteLine("View page: " + applet.ViewPageUrl);
		foreach (Command command in applet.Page.Commands)
			Console.WriteLine("Command: " + command);
		if (result.IsSuccess && args.Length > 1)
		{
			// Cleared so that only the commands queued by the save are printed below.
			applet.Page.Commands.Clear();
			applet.ControlValues["rbLast12Months"] = args[1] == "12";
			result = applet.OnSaveAverageAnnualConsumption();
			foreach (Command command in applet.Page.Commands)
				Console.WriteLine("Command: " + command);
		}
		Console.WriteLine("Result: " + result.Message);
		File.WriteAllText("ManageAverageAnnualConsumption.html", applet.ViewPageHtml);
		applet.Close();
		return result.IsSuccess ? 0 : 1;
	}
}
