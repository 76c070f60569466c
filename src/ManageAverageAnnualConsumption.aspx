<%@ Page Language="C#" Inherits="Welririx.Billing.ManageAverageAnnualConsumption" %>
<%@ Register TagPrefix="w" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<body>
<form id="form1" runat="server">
<w:GroupArea id="gaAverageAnnualConsumption" runat="server">
<w:Label id="lblConsumptionFor" runat="server" Text="Average annual consumption for:" />
<w:RadioButton id="rbLast12Months" runat="server" GroupName="CalculationMode" Text="Last 12 months" />
<w:RadioButton id="rbLastCalendarYear" runat="server" GroupName="CalculationMode" Text="Last calendar year" />
<br />Discount percentage: <w:EditBox id="ebDiscountPercentage" runat="server" />
</w:GroupArea>
<w:NavigationBar id="nbAverageAnnualConsumption" runat="server">
<w:Button id="btnAverageAnnualConsumptionSave" runat="server" Text="Save" />
<w:Button id="btnAverageAnnualConsumptionSpacer" runat="server" Text=" " />
<w:Button id="btnAverageAnnualConsumptionCancel" runat="server" Text="Cancel" />
</w:NavigationBar>
</form>
</body>
</html>
