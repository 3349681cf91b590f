<%@ Page Language="C#" Inherits="Spamout_MailView" %>
<!DOCTYPE html>
<html>
<head>
    <title>Mail</title>
</head>
<body>
    <form id="form1" runat="server">
        <table>
            <tr><th>From</th><td><asp:Label ID="FromNameLabel" runat="server" /> &lt;<asp:Label ID="FromAddrLabel" runat="server" />&gt;</td></tr>
            <tr><th>To</th><td><asp:Label ID="ToNameLabel" runat="server" /> &lt;<asp:Label ID="ToAddrLabel" runat="server" />&gt;</td></tr>
            <tr><th>Date</th><td><asp:Label ID="RecvDateLabel" runat="server" /></td></tr>
            <tr><th>Subject</th><td><asp:Label ID="SubjectLabel" runat="server" /></td></tr>
        </table>
        <hr />
        <asp:PlaceHolder ID="MsgBodyHolder" runat="server" />
    </form>
</body>
</html>
