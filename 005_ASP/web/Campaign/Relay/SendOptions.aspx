<%@ Page Language="C#" Inherits="Campaign_Relay_SendOptions" %>
<%@ Register TagPrefix="mc" TagName="CampaignConfig" Src="~/Campaign/Control/CampaignConfig.ascx" %>
<%@ Register TagPrefix="mc" TagName="HeloDomain" Src="~/Campaign/Control/HeloDomain.ascx" %>
<%@ Register TagPrefix="mc" TagName="Retry" Src="~/Campaign/Control/Retry.ascx" %>
<%@ Register TagPrefix="mc" TagName="Outbound" Src="~/Campaign/Control/Outbound.ascx" %>
<%@ Register TagPrefix="mc" TagName="Dkim" Src="~/Campaign/Control/Dkim.ascx" %>
<%@ Register TagPrefix="mc" TagName="Etc" Src="~/Campaign/Control/Etc.ascx" %>
<!DOCTYPE html>
<html>
<head>
    <title>Send options</title>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" />
        <h3>Send options</h3>
        <h4>Campaign</h4>
        <mc:CampaignConfig ID="CampaignConfigPage" runat="server" />
        <h4>HELO</h4>
        <mc:HeloDomain ID="HeloDomainPage" runat="server" />
        <h4>Retries</h4>
        <mc:Retry ID="RetryPage" runat="server" />
        <h4>Outbound server</h4>
        <mc:Outbound ID="OutboundPage" runat="server" />
        <h4>DKIM</h4>
        <mc:Dkim ID="DkimPage" runat="server" />
        <h4>Other</h4>
        <mc:Etc ID="EtcPage" runat="server" />
        <p><asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" /></p>
    </form>
</body>
</html>
