<%@ Page Language="C#" Inherits="Domain_User_UserRestore" %>
<!DOCTYPE html>
<html>
<head>
    <title>Restore accounts</title>
</head>
<body>
    <form id="form1" runat="server">
        <p>Accounts waiting to be deleted:</p>
        <asp:ListBox ID="AccountListBox" runat="server" SelectionMode="Multiple" Rows="15" Width="360px" /><br />
        <asp:Button ID="RecoverButton" runat="server" Text="Restore" OnClick="RecoverButton_Click" />
        <asp:Button ID="RemoveButton" runat="server" Text="Delete now" OnClick="RemoveButton_Click" />
        <asp:Button ID="GoListButton" runat="server" Text="User list" OnClick="GoListButton_Click" />
        <asp:Label ID="ErrorLabel" runat="server" ForeColor="Red" Visible="false" />
    </form>
</body>
</html>
