<%@ Page Language="C#" Inherits="MailServer_Report_SmtpsReportList" %>
<!DOCTYPE html>
<html>
<head>
    <title>SMTP send reports</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>SMTP send reports</h3>
        <ul>
            <li><a href="SmtpsReport1.aspx">Daily report</a>: messages sent and failed by day, by hour, by recipient and sender domain</li>
            <li><a href="SmtpsReport2.aspx">Error domain report</a>: failed sends by day and by sender and recipient domain</li>
        </ul>
    </form>
</body>
</html>
