<%@ Page Language="C#" Inherits="MailServer_LdapConfig" %>
<!DOCTYPE html>
<html>
<head>
    <title>LDAP server</title>
    <script type="text/javascript">
        function OptionChangeApplied() { alert('The settings are saved.'); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
        <h3>LDAP server</h3>
        <table>
            <tr><td>Host</td><td><asp:TextBox ID="HostTextBox" runat="server" /></td></tr>
            <tr><td>Port</td><td><asp:TextBox ID="PortTextBox" runat="server" Columns="6" /></td></tr>
            <tr><td>Root DN</td><td><asp:TextBox ID="DnTextBox" runat="server" Columns="50" /></td></tr>
            <tr><td>Password</td><td><asp:TextBox ID="PasswdTextBox" runat="server" /></td></tr>
        </table>
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
    </form>
</body>
</html>
