<%@ Page Language="C#" Inherits="Campaign_Send_ReportingFrame" %>
<!DOCTYPE html>
<html>
<head>
    <title>Reports</title>
    <style type="text/css">html, body, form { height: 100%; margin: 0; }</style>
</head>
<body>
    <form id="form1" runat="server">
        <p><a href="SendProperties.aspx?campaign=<%= _campaignId %>"><asp:Label ID="CampaignNameLabel" runat="server" /></a>:
            <asp:Label ID="CampaignDescLabel" runat="server" /> (<asp:Label ID="CreateTimeLabel" runat="server" />)</p>
        <telerik:RadSplitter ID="ReportSplitter" runat="server">
            <telerik:RadPane ID="ContentPane" runat="server" />
        </telerik:RadSplitter>
    </form>
</body>
</html>
