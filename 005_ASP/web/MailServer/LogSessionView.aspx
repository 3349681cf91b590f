<%@ Page Language="C#" Inherits="MailServer_LogSessionView" %>
<!DOCTYPE html>
<html>
<head>
    <title>Session log</title>
</head>
<body>
    <form id="form1" runat="server">
        <div style="font-family: monospace"><asp:Label ID="LogLabel" runat="server" /></div>
    </form>
</body>
</html>
