<%@ Page Language="C#" Inherits="MailServer_Report_SmtprReportList" %>
<!DOCTYPE html>
<html>
<head>
    <title>SMTP receive reports</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>SMTP receive reports</h3>
        <ul>
            <li><a href="SmtprReport1.aspx">Daily report</a>: messages received, relayed and refused by day, by hour and by sender domain</li>
            <li><a href="SmtprReport2.aspx">Spam report</a>: spam by type and day, and by client address</li>
            <li><a href="SmtprReport3.aspx">Authentication report</a>: sessions by authentication result and client address</li>
        </ul>
    </form>
</body>
</html>
