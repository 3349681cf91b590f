<%@ Page Language="C#" Inherits="Campaign_Send_MySQL" %>
<!DOCTYPE html>
<html>
<head>
    <title>MySQL</title>
    <script type="text/javascript">
        function Apply() {
            var f = document.forms[0];
            window.opener.SetConnectionString('Driver={MySQL ODBC 5.1 Driver};Server=' + f.Server.value + ';Database=' + f.Database.value
                + ';User=' + f.User.value + ';Password=' + f.Password.value + ';Option=3;');
            window.close();
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <h3>MySQL</h3>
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
