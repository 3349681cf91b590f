<%@ Page Language="C#" Inherits="MailServer_Archive_MailView" %>
<!DOCTYPE html>
<html>
<head>
    <title>Archived message</title>
    <script type="text/javascript">
        function ShowLicenseError() { alert('The archive server has no licence.'); }
        function ShowNetworkError() { alert('The archive server can not be reached.'); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
        <asp:Panel ID="MsgViewPanel" runat="server">
            <table>
                <tr><th><asp:Literal ID="Literal1" runat="server" Text="From" /></th><td><asp:Label ID="FromAddrLabel" runat="server" /></td></tr>
                <tr><th><asp:Literal ID="Literal2" runat="server" Text="Date" /></th><td><asp:Label ID="RecvDateLabel" runat="server" /></td></tr>
                <tr><th><asp:Literal ID="Literal3" runat="server" Text="To" /></th><td><asp:Label ID="ToAddrLabel" runat="server" /></td></tr>
                <tr><th><asp:Literal ID="Literal4" runat="server" Text="Cc" /></th><td><asp:Label ID="CcAddrLabel" runat="server" /></td></tr>
                <tr><th><asp:Literal ID="Literal5" runat="server" Text="Subject" /></th><td><asp:Label ID="SubjectLabel" runat="server" /></td></tr>
                <tr><th><asp:Literal ID="Literal6" runat="server" Text="Attachments" /></th><td><asp:Panel ID="AttachPane" runat="server" /></td></tr>
            </table>
            <hr />
            <asp:PlaceHolder ID="MsgBodyHolder" runat="server" />
        </asp:Panel>
    </form>
</body>
</html>
