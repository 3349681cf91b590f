<%@ Page Language="C#" Inherits="SysAdmin_AdminInfo" %>
<!DOCTYPE html>
<html>
<head>
    <title>System administrator</title>
</head>
<body>
    <form id="form1" runat="server">
        <table>
            <tr><th>ID</th><td><asp:Label ID="IdLabel" runat="server" /></td></tr>
            <tr><th>Name</th><td><asp:Label ID="NameLabel" runat="server" /></td></tr>
            <tr><th>Last logon</th><td><asp:Label ID="LastLogonLabel" runat="server" /></td></tr>
        </table>
    </form>
</body>
</html>
