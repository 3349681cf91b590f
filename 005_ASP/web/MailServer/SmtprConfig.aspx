<%@ Page Language="C#" Inherits="MailServer_SmtprConfig" %>
<%@ Register TagPrefix="mc" TagName="NetBind" Src="~/MailServer/NetBind4Smtpr.ascx" %>
<%@ Register TagPrefix="mc" TagName="Dns" Src="~/MailServer/Dns.ascx" %>
<%@ Register TagPrefix="mc" TagName="Auth" Src="~/MailServer/Auth.ascx" %>
<%@ Register TagPrefix="mc" TagName="IpAccess" Src="~/MailServer/IpAccess.ascx" %>
<%@ Register TagPrefix="mc" TagName="Relay" Src="~/MailServer/Relay.ascx" %>
<%@ Register TagPrefix="mc" TagName="UserLock" Src="~/MailServer/UserLock.ascx" %>
<%@ Register TagPrefix="mc" TagName="Intranet" Src="~/MailServer/Intranet.ascx" %>
<%@ Register TagPrefix="mc" TagName="LogOption" Src="~/MailServer/LogOption.ascx" %>
<!DOCTYPE html>
<html>
<head>
    <title>SMTP receive</title>
    <script type="text/javascript">
        function OptionChangeApplied() { alert('The settings are saved.'); }
        // The address dialog hands its entry back as the AJAX request "kind|list|text|value".
        function IpExcept_Open(kind, list, select) {
            window.IpExcept_Return = function (text, value) { $find('<%= RadAjaxManager1.ClientID %>').ajaxRequest(kind + '|' + list + '|' + text + '|' + value); };
            window.open('IpExcept.aspx' + (select ? '?select=' + select : ''), 'IpExcept', 'width=480,height=240');
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
        <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
        <h3>SMTP receive: <asp:Label ID="TitleLabel" runat="server" /></h3>
        <telerik:RadTabStrip ID="RadTabStrip1" runat="server" MultiPageID="RadMultiPage1" SelectedIndex="0">
            <Tabs>
                <telerik:RadTab Text="Network" />
                <telerik:RadTab Text="DNS" />
                <telerik:RadTab Text="Authentication" />
                <telerik:RadTab Text="IP access" />
                <telerik:RadTab Text="Relay" />
                <telerik:RadTab Text="User lock" />
                <telerik:RadTab Text="Intranet" />
                <telerik:RadTab Text="Log" />
            </Tabs>
        </telerik:RadTabStrip>
        <telerik:RadMultiPage ID="RadMultiPage1" runat="server" SelectedIndex="0">
            <telerik:RadPageView ID="NetBindView" runat="server">
                <mc:NetBind ID="NetBindPage" runat="server" /><br />
                Largest message received (MB, 0: no limit) <asp:TextBox ID="MaxMsgSizeTextBox" runat="server" Columns="6" />
                <asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="MaxMsgSizeTextBox" Type="Integer" MinimumValue="0" MaximumValue="2047"
                    Display="Dynamic" ErrorMessage="The size is a number from 0 to 2047." />
            </telerik:RadPageView>
            <telerik:RadPageView ID="DnsView" runat="server"><mc:Dns ID="DnsPage" runat="server" /></telerik:RadPageView>
            <telerik:RadPageView ID="AuthView" runat="server"><mc:Auth ID="AuthPage" runat="server" /></telerik:RadPageView>
            <telerik:RadPageView ID="IpAccessView" runat="server"><mc:IpAccess ID="IpAccessPage" runat="server" /></telerik:RadPageView>
            <telerik:RadPageView ID="RelayView" runat="server"><mc:Relay ID="RelayPage" runat="server" /></telerik:RadPageView>
            <telerik:RadPageView ID="LockView" runat="server"><mc:UserLock ID="LockPage" runat="server" ServerType="SMTP" /></telerik:RadPageView>
            <telerik:RadPageView ID="IntranetView" runat="server"><mc:Intranet ID="IntranetPage" runat="server" /></telerik:RadPageView>
            <telerik:RadPageView ID="LogView" runat="server"><mc:LogOption ID="LogOptionPage" runat="server" /></telerik:RadPageView>
        </telerik:RadMultiPage>
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
    </form>
</body>
</html>
