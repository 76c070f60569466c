/*
 * Serves a billing page where the agency's average annual consumption setup is viewed and saved,
 * choosing between a moving 12-month average and a last-calendar-year average.
 * ManageAverageAnnualConsumption declares the page's controls, while
 * ManageAverageAnnualConsumptionApplet holds the logic. SetDefaultValues creates a setup component
 * and registers it in CompList under a fixed ID. InitialLoad and OnSaveAverageAnnualConsumption
 * then look that component up by the same ID: loading copies the first stored record into it and
 * checks the matching radio button, and saving writes the chosen mode back through Update or Add.
 */
using System;
using System.Web;
using Welririx.Security.Authentication;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Billing
{
	#region ManageAverageAnnualConsumption codebehind
	/// <summary>
	/// Declares the page's form, group area, edit box, label, radio buttons, navigation bar and
	/// buttons. Its load handler and constructor do nothing, so all behaviour comes from the applet
	/// below.
	/// </summary>
	public class ManageAverageAnnualConsumption : Welririx.UI.Web.Controls.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm			form1;
		protected Welririx.UI.Web.Controls.GroupArea				gaAverageAnnualConsumption;
		protected Welririx.UI.Web.Controls.EditBox				ebDiscountPercentage;
		protected Welririx.UI.Web.Controls.Label					lblConsumptionFor;
		protected Welririx.UI.Web.Controls.RadioButton			rbLast12Months;
		protected Welririx.UI.Web.Controls.RadioButton			rbLastCalendarYear;
		protected Welririx.UI.Web.Controls.NavigationBar			nbAverageAnnualConsumption;
		protected Welririx.UI.Web.Controls.Button					btnAverageAnnualConsumptionSave;
		protected Welririx.UI.Web.Controls.Button					btnAverageAnnualConsumptionSpacer;
		protected Welririx.UI.Web.Controls.Button					btnAverageAnnualConsumptionCancel;
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}

		public ManageAverageAnnualConsumption()
		{
		}
	}
	#endregion ManageAverageAnnualConsumption codebehind

	#region ManageAverageAnnualConsumptionApplet component
	public class ManageAverageAnnualConsumptionApplet : Welririx.UI.Web.VisualApplet
	{
		#region Component/Control Constants
		/// <summary>
		/// The CompList ID under which the setup component is registered; SetDefaultValues,
		/// OnSaveAverageAnnualConsumption and LoadAverageAnnualConsumptionSetup all share the
		/// component through this key.
		/// </summary>
		private const string	m_AVERAGEANNUALCONSUMPTION			= "AvgAnnualConsumptionSetup";
		private const string	m_AVERAGEANNUALCONSUMPTIONMoniker	= "Welririx.Billing.AvgAnnualConsumptionSetup";
		private const string	m_AVERAGEANNUALCONSUMPTIONSMoniker	= "Welririx.Billing.AvgAnnualConsumptionSetupCollection";
		/// <summary>
		/// These control IDs equal the radio button field names in the page class, so renaming
		/// either side breaks the lookups and attribute commands.
		/// </summary>
		private const string	m_LAST12MONTHSRadioButton			= "rbLast12Months";
		private const string	m_LASTCALENDARYEARRadioButton		= "rbLastCalendarYear";
		#endregion Component/Control Constants

		protected override string PageUrl
		{
			get
			{
				// For example, a PagePath of "X" gives "X/ManageAverageAnnualConsumption.aspx",
				// which InitView passes to SetViewPage.
				return PagePath + "/" + m_PAGEURL;
			}
		}
		private string	m_PAGEURL				= "ManageAverageAnnualConsumption.aspx";

		public ManageAverageAnnualConsumptionApplet()
		{
		}

		/// <summary>
		/// Handles the setting of any client state in all Applets deriving from this class
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;
			result += base.SetDefaultValues();

			#region Set Component References
			// The component is created and registered only if the base defaults succeeded.
			if(result.IsSuccess)
			{
				IAvgAnnualConsumptionSetup aacSetup = NewComponent(m_AVERAGEANNUALCONSUMPTIONMoniker, CurrentUser) as IAvgAnnualConsumptionSetup;

				// If creation or the cast yields null, nothing is registered, and the later
				// lookups report a NULLComponent error.
				if(aacSetup != null)
				{
					CompList.Add(aacSetup, m_AVERAGEANNUALCONSUMPTION);
				}
			}
			#endregion Set Component References

			return result;
		}

		/// <summary>
		/// Called to clear values from the "Session" that are no longer needed.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
		}

		public override Result InitView()
		{
			Result result = Result.Success;
			result += SetViewPage(PageUrl);

			return result;
		}

		/// <summary>
		/// Retrieves the Average Annual Consumption Setup data for the current agency and
		/// loads the applet according to the setup options.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			result += base.InitialLoad();

			#region Add local language Strings
			if(result.IsSuccess)
			{
				// The tab title is set only after the base initial load succeeds, and the setup
				// loads only if the title was set successfully.
				result += SetViewTabTitle(ServerApplication.Strings.LoadLocalString("AverageAnnualConsumptionTitle", this));
			}
			#endregion Add local language Strings

			#region Load Average Annual Consumption Setup*
			if(result.IsSuccess)
			{
				result += LoadAverageAnnualConsumptionSetup();
			}
			#endregion Load Average Annual Consumption Setup*

			return result;
		}

		/// <summary>
		/// Sets the Average Annual Consumption Setup to be implemented by the agency and then
		/// adds or updates the related record on the database.
		/// </summary>
		public Result OnSaveAverageAnnualConsumption()
		{
			Result result = Result.Success;
			IAvgAnnualConsumptionSetup aacSetup = CompList.GetByID(m_AVERAGEANNUALCONSUMPTION) as IAvgAnnualConsumptionSetup;
			if(aacSetup != null)
			{
				#region Save Component(s)
				// Only the 12-month button is read: checked gives Moving12MonthAvg, and anything
				// else gives LastCalendarYearAvg, so the calendar-year button's own value is never
				// consulted.
				aacSetup.CalculationMode = (bool)GetControlValue(m_LAST12MONTHSRadioButton) ? AACCalculationModeType.Moving12MonthAvg
					: AACCalculationModeType.LastCalendarYearAvg;

				// Any key above 0 is taken to be an existing record and is updated; an unset key
				// of 0 falls through to Add.
				if (aacSetup.AvgAnnualConsumptionSetupKey > 0)
				{
					result += aacSetup.Update();
					// The confirmation message box opens only after a successful save, and each
					// branch uses its own localized string.
					if (result.IsSuccess)
					{
						result += OpenMessageBox(Welririx.Core.ServerApplication.Strings.LoadLocalString("AvgAnnualConsumptionUpdated", this), CmdShowMessageBox.MessageBoxType.OK);
					}
				}
				else
				{
					result += aacSetup.Add();
					if (result.IsSuccess)
					{
						result += OpenMessageBox(Welririx.Core.ServerApplication.Strings.LoadLocalString("AvgAnnualConsumptionAdded", this), CmdShowMessageBox.MessageBoxType.OK);
					}
				}
				if (result.IsSuccess)
				{
					// The page-state command is queued only when the save and its message both
					// succeeded.
					result += Page.AddCommand(new CmdSetPageState(true));
				}
				#endregion Save Component(s)
			}
			else
			{
				// Nothing is saved when SetDefaultValues did not register a component.
				result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "NULL AvgAnnualConsumptionSetup component in OnSaveAverageAnnualConsumption().");
			}

			return result;
		}

		#region Load Functions
		/// <summary>
		/// Loads the Average Annual Consumption Setup for the current agency.
		/// </summary>
		private Result LoadAverageAnnualConsumptionSetup()
		{
			Result				result	= Result.Success;
			// A fresh collection component is created on each load rather than taken from
			// CompList.
			IAvgAnnualConsumptionSetupCollection aacSetups	= ServerApplication.NewComponent(
				m_AVERAGEANNUALCONSUMPTIONSMoniker, CurrentUser) as IAvgAnnualConsumptionSetupCollection;

			if(aacSetups != null)
			{
				result += aacSetups.Load();
				if(result.IsSuccess)
				{
					IAvgAnnualConsumptionSetup aacSetup = CompList.GetByID(m_AVERAGEANNUALCONSUMPTION) as IAvgAnnualConsumptionSetup;
					if(aacSetup != null)
					{
						// Only the first record in the collection is used; any further records are
						// ignored.
						if(aacSetups.Count > 0)
						{
							result += aacSetup.CopyFrom(aacSetups[0]);
							if(result.IsSuccess)
							{
								// The radio button commands are queued whatever LoadByKey returns,
								// and they use CalculationMode as it stands after the copy and the
								// load.
								result += aacSetup.LoadByKey();
								
								result += Page.AddCommand(new CmdSetControlAttribute(m_LAST12MONTHSRadioButton, "checked", (aacSetup.CalculationMode == AACCalculationModeType.Moving12MonthAvg)));
								result += Page.AddCommand(new CmdSetControlAttribute(m_LASTCALENDARYEARRadioButton, "checked", (aacSetup.CalculationMode == AACCalculationModeType.LastCalendarYearAvg)));
							}
						}
						else
						{
							// With no stored record, the component gets DiscountPercentage 100,
							// and this method leaves both radio buttons unset.
							aacSetup.DiscountPercentage	= 100;
						}

					}
					else
					{
						result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "NULL AvgAnnualConsumptionSetup component in LoadAverageAnnualConsumptionSetup().");
					}
				}
				else
				{
					result += new Result(this, ResultCodesApplet.FAILEDLoad, ResultSeverity.Error, "Failed to load AvgAnnualConsumptionSetup Collection in LoadAverageAnnualConsumptionSetup().");
				}
			}
			else
			{
				result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "NULL AvgAnnualConsumptionSetup Collection component in LoadAverageAnnualConsumptionSetup().");
			}
			return result;
		}
		#endregion Load Functions

		/// <summary>
		/// These are the codes for the error Results built in this class: 0 for a missing component
		/// and 1 for a failed collection load.
		/// </summary>
		public struct ResultCodesApplet
		{
			public static long NULLComponent = 0L;
			public static long FAILEDLoad = 1L;
		}
	}
	#endregion ManageAverageAnnualConsumptionApplet component
}
