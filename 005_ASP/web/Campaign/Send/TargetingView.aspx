<%@ Page Language="C#" Inherits="Campaign_Send_TargetingView" %>
<!DOCTYPE html>
<html>
<head>
    <title>Recipients and message</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Recipients and message</h3>
        <p>The campaign has been sent: what it was sent with.</p>
        <table>
            <tr><td>Connection string</td><td><asp:Label ID="ConnStrLabel" runat="server" /></td></tr>
            <tr><td>Query</td><td><asp:Label ID="QueryLabel" runat="server" /></td></tr>
            <tr><td>From</td><td><asp:Label ID="MailFromLabel" runat="server" /></td></tr>
            <tr><td>Subject</td><td><asp:Label ID="SubjectLabel" runat="server" /></td></tr>
            <tr><td>Message</td><td><asp:Label ID="HtmlBodyLable" runat="server" /></td></tr>
            <tr><td>Attachments</td><td><asp:Label ID="AttachLabel" runat="server" /></td></tr>
            <tr><td>Trace</td><td><asp:Label ID="UseTraceLabel" runat="server" /> <asp:Label ID="TraceURLLabel" runat="server" /></td></tr>
            <tr><td>When</td><td><asp:Label ID="ScheduleLabel" runat="server" /> <asp:Label ID="ScheduleTimeLabel" runat="server" /></td></tr>
            <tr><td>DKIM</td><td><asp:Label ID="DkimLabel" runat="server" /></td></tr>
        </table>
    </form>
</body>
</html>
