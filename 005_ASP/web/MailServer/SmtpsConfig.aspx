<%@ Page Language="C#" Inherits="MailServer_SmtpsConfig" %>
<%@ Register TagPrefix="mc" TagName="NetBind" Src="~/MailServer/NetBind4Smtps.ascx" %>
<%@ Register TagPrefix="mc" TagName="Dns" Src="~/MailServer/Dns.ascx" %>
<%@ Register TagPrefix="mc" TagName="Outbound" Src="~/MailServer/Outbound.ascx" %>
<%@ Register TagPrefix="mc" TagName="SenderQueue" Src="~/MailServer/SenderQueue.ascx" %>
<%@ Register TagPrefix="mc" TagName="BlockSending" Src="~/MailServer/BlockSending.ascx" %>
<%@ Register TagPrefix="mc" TagName="LogOption" Src="~/MailServer/LogOption4Smtps.ascx" %>
<!DOCTYPE html>
<html>
<head>
    <title>SMTP send</title>
    <script type="text/javascript">
        function OptionChangeApplied() { alert('The settings are saved.'); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
        <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" />
        <h3>SMTP send: <asp:Label ID="TitleLabel" runat="server" /></h3>
        <telerik:RadTabStrip ID="RadTabStrip1" runat="server" MultiPageID="RadMultiPage1" SelectedIndex="0">
            <Tabs>
                <telerik:RadTab Text="Network" />
                <telerik:RadTab Text="DNS" />
                <telerik:RadTab Text="Outbound server" />
                <telerik:RadTab Text="Queue" />
                <telerik:RadTab Text="Block sending" />
                <telerik:RadTab Text="Log" />
            </Tabs>
        </telerik:RadTabStrip>
        <telerik:RadMultiPage ID="RadMultiPage1" runat="server" SelectedIndex="0">
            <telerik:RadPageView ID="NetBindView" runat="server"><mc:NetBind ID="NetBindPage" runat="server" /></telerik:RadPageView>
            <telerik:RadPageView ID="DnsView" runat="server"><mc:Dns ID="DnsPage" runat="server" /></telerik:RadPageView>
            <telerik:RadPageView ID="OutboundView" runat="server"><mc:Outbound ID="OutboundPage" runat="server" /></telerik:RadPageView>
            <telerik:RadPageView ID="QueueView" runat="server"><mc:SenderQueue ID="SenderQueuePage" runat="server" /></telerik:RadPageView>
            <telerik:RadPageView ID="BlockView" runat="server"><mc:BlockSending ID="BlockSending" runat="server" /></telerik:RadPageView>
            <telerik:RadPageView ID="LogView" runat="server"><mc:LogOption ID="LogOption" runat="server" /></telerik:RadPageView>
        </telerik:RadMultiPage>
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
    </form>
</body>
</html>
