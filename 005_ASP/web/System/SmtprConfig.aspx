<%@ Page Language="C#" Inherits="System_SmtprConfig" %>
<%@ Register TagPrefix="uc" TagName="NetBind" Src="Control_NetBind.ascx" %>
<%@ Register TagPrefix="uc" TagName="Auth" Src="Control_Auth.ascx" %>
<%@ Register TagPrefix="uc" TagName="IpAccess" Src="Control_IpAccess.ascx" %>
<%@ Register TagPrefix="uc" TagName="Etc" Src="Control_Etc.ascx" %>
<!DOCTYPE html>
<html>
<head>
    <title>SMTP receive settings</title>
    <script type="text/javascript">function optionChanged() { alert('The settings are saved.'); }</script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" />
        <fieldset><legend>Network binding</legend><uc:NetBind ID="NetBindPage" runat="server" /></fieldset>
        <fieldset><legend>Authentication</legend><uc:Auth ID="AuthPage" runat="server" /></fieldset>
        <fieldset><legend>Access</legend><uc:IpAccess ID="IpAccessPage" runat="server" /></fieldset>
        <fieldset><legend>Other</legend><uc:Etc ID="EtcPgae" runat="server" /></fieldset>
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
    </form>
</body>
</html>
