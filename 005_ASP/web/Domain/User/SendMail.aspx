<%@ Page Language="C#" Inherits="Domain_User_SendMail" %>
<!DOCTYPE html>
<html>
<head>
    <title>Send a mail to users</title>
    <script type="text/javascript">
        function Success(message) { alert(message); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" />
        <table>
            <tr><td>From</td><td><asp:TextBox ID="FromNameTextBox" runat="server" /> &lt;<asp:TextBox ID="FromAddrTextBox" runat="server" />&gt;</td></tr>
            <tr><td>To</td><td>
                <table><tr>
                    <td>Users<br /><asp:ListBox ID="UserListBox" runat="server" SelectionMode="Multiple" Rows="8" Width="240px" /></td>
                    <td><asp:Button ID="AddButton" runat="server" Text="&gt;" OnClick="AddButton_Click" /><br />
                        <asp:Button ID="AddAllButton" runat="server" Text="&gt;&gt;" OnClick="AddAllButton_Click" /><br />
                        <asp:Button ID="DelButton" runat="server" Text="&lt;" OnClick="DelButton_Click" /><br />
                        <asp:Button ID="DelAllButton" runat="server" Text="&lt;&lt;" OnClick="DelAllButton_Click" /></td>
                    <td>Recipients<br /><asp:ListBox ID="ToListBox" runat="server" SelectionMode="Multiple" Rows="8" Width="240px" /></td>
                </tr></table></td></tr>
            <tr><td>Subject</td><td><asp:TextBox ID="SubjectTextBox" runat="server" Width="480px" /></td></tr>
        </table>
        <telerik:RadEditor ID="MsgEditor" runat="server" />
        <asp:Button ID="SendButton" runat="server" Text="Send" OnClick="SendButton_Click" />
        <asp:Button ID="GoListButton" runat="server" Text="User list" OnClick="GoListButton_Click" />
    </form>
</body>
</html>
