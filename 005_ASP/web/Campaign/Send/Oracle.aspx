<%@ Page Language="C#" Inherits="Campaign_Send_Oracle" %>
<!DOCTYPE html>
<html>
<head>
    <title>Oracle</title>
    <script type="text/javascript">
        function Apply() {
            var f = document.forms[0];
            window.opener.SetConnectionString('Provider=OraOLEDB.Oracle;Data Source=' + f.Server.value
                + ';User Id=' + f.User.value + ';Password=' + f.Password.value);
            window.close();
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Oracle</h3>
        <table>
            <tr><td>Service (TNS name)</td><td><input name="Server" type="text" /></td></tr>
            <tr><td>User</td><td><input name="User" type="text" /></td></tr>
            <tr><td>Password</td><td><input name="Password" type="password" /></td></tr>
        </table>
        <button type="button" onclick="Apply()">OK</button>
    </form>
</body>
</html>
