<%@ Page Language="C#" Inherits="Logon" %>
<!DOCTYPE html>
<html>
<head>
    <title>MailCarrier</title>
    <script type="text/javascript" src="Scripts/md5.js"></script>
    <script type="text/javascript">
        // The password goes as MD5(secure key + password), which the server checks against the
        // stored password; with one-way passwords (GeneralLogin) it goes as typed.
        function SecureLogin() {
            var pwd = document.getElementById('<%= PwdTextbox.ClientID %>');
            pwd.value = md5('<%= _secureKey %>' + pwd.value);
        }
        function GeneralLogin() {
        }
    </script>
</head>
<body>
    <form id="LogonForm" runat="server">
        <table>
            <tr><td>ID</td><td><asp:TextBox ID="UserTextbox" runat="server" /></td></tr>
            <tr><td>Password</td><td><asp:TextBox ID="PwdTextbox" runat="server" TextMode="Password" /></td></tr>
            <tr><td>Language</td><td>
                <asp:DropDownList ID="LangComboBox" runat="server">
                    <asp:ListItem Value="ko" Text="Korean" />
                    <asp:ListItem Value="en" Text="English" />
                </asp:DropDownList></td></tr>
        </table>
        <asp:Button ID="LogonButton" runat="server" Text="Log on" OnClientClick="SecureLogin()" OnClick="LogonButton_Click" />
        <asp:Label ID="ErrorLabel" runat="server" ForeColor="Red" />
    </form>
</body>
</html>
