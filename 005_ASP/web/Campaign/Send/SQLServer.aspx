<%@ Page Language="C#" Inherits="Campaign_Send_SQLServer" %>
<!DOCTYPE html>
<html>
<head>
    <title>SQL Server</title>
    <script type="text/javascript">
        function Apply() {
            var f = document.forms[0];
            window.opener.SetConnectionString('Provider=SQLOLEDB;Data Source=' + f.Server.value + ';Initial Catalog=' + f.Database.value
                + ';User ID=' + f.User.value + ';Password=' + f.Password.value);
            window.close();
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <h3>SQL Server</h3>
        <table>
            <tr><td>Server</td><td><input name="Server" type="text" /></td></tr>
            <tr><td>Database</td><td><input name="Database" type="text" /></td></tr>
            <tr><td>User</td><td><input name="User" type="text" /></td></tr>
            <tr><td>Password</td><td><input name="Password" type="password" /></td></tr>
        </table>
        <button type="button" onclick="Apply()">OK</button>
    </form>
</body>
</html>
