<%@ Page Language="C#" Inherits="MailServer_Pop3Config" %>
<%@ Register TagPrefix="mc" TagName="NetBind" Src="~/MailServer/NetBind.ascx" %>
<%@ Register TagPrefix="mc" TagName="Auth" Src="~/MailServer/Auth.ascx" %>
<%@ Register TagPrefix="mc" TagName="IpAccess" Src="~/MailServer/IpAccess.ascx" %>
<%@ Register TagPrefix="mc" TagName="UserLock" Src="~/MailServer/UserLock.ascx" %>
<%@ Register TagPrefix="mc" TagName="Intranet" Src="~/MailServer/Intranet.ascx" %>
<%@ Register TagPrefix="mc" TagName="LogOption" Src="~/MailServer/LogOption.ascx" %>
<!DOCTYPE html>
<html>
<head>
    <title>POP3</title>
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
        <h3>POP3: <asp:Label ID="TitleLabel" runat="server" /></h3>
        <telerik:RadTabStrip ID="RadTabStrip1" runat="server" MultiPageID="RadMultiPage1" SelectedIndex="0">
            <Tabs>
                <telerik:RadTab Text="Network" />
                <telerik:RadTab Text="Authentication" />
                <telerik:RadTab Text="IP access" />
                <telerik:RadTab Text="User lock" />
                <telerik:RadTab Text="Intranet" />
                <telerik:RadTab Text="Log" />
            </Tabs>
        </telerik:RadTabStrip>
        <telerik:RadMultiPage ID="RadMultiPage1" runat="server" SelectedIndex="0">
            <telerik:RadPageView ID="NetBindView" runat="server"><mc:NetBind ID="NetBindPage" runat="server" /></telerik:RadPageView>
            <telerik:RadPageView ID="AuthView" runat="server"><mc:Auth ID="AuthPage" runat="server" /></telerik:RadPageView>
            <telerik:RadPageView ID="IpAccessView" runat="server"><mc:IpAccess ID="IpAccessPage" runat="server" /></telerik:RadPageView>
            <telerik:RadPageView ID="LockView" runat="server"><mc:UserLock ID="LockPage" runat="server" ServerType="POP3" /></telerik:RadPageView>
            <telerik:RadPageView ID="IntranetView" runat="server"><mc:Intranet ID="IntranetPage" runat="server" /></telerik:RadPageView>
            <telerik:RadPageView ID="LogView" runat="server"><mc:LogOption ID="LogOptionPage" runat="server" /></telerik:RadPageView>
        </telerik:RadMultiPage>
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
    </form>
</body>
</html>
