<%@ Page Language="C#" Inherits="System_Default" %>
<!DOCTYPE html>
<html>
<head>
    <title>System</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>System</h3>
        <p>The Mailer's settings: choose SMTP receive, SMTP send, domains or DKIM in the tree.</p>
    </form>
</body>
</html>
