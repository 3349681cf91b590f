<%@ Page Language="C#" Inherits="MailServer_Report_Pop3ReportList" %>
<!DOCTYPE html>
<html>
<head>
    <title>POP3 reports</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>POP3 reports</h3>
        <ul>
            <li><a href="Pop3Report1.aspx">Daily report</a>: sessions by result and day, by hour and by domain</li>
        </ul>
    </form>
</body>
</html>
