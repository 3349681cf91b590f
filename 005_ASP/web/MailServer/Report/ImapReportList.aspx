<%@ Page Language="C#" Inherits="MailServer_Report_ImapReportList" %>
<!DOCTYPE html>
<html>
<head>
    <title>IMAP reports</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>IMAP reports</h3>
        <ul>
            <li><a href="ImapReport1.aspx">Daily report</a>: sessions by result and day, by hour and by domain</li>
        </ul>
    </form>
</body>
</html>
