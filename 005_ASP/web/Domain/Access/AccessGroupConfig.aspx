<%@ Page Language="C#" Inherits="Domain_Access_AccessGroupConfig" %>
<!DOCTYPE html>
<html>
<head>
    <title>Access group</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Access group</h3>
        <table>
            <tr>
                <td>Name</td>
                <td>
                    <asp:TextBox ID="NameTextBox" runat="server" MaxLength="64" Width="300px" />
                    <asp:RequiredFieldValidator ID="NameValidator" runat="server" ControlToValidate="NameTextBox" ErrorMessage="Enter a name." Display="Dynamic" />
                </td>
            </tr>
            <tr>
                <td>Description</td>
                <td><asp:TextBox ID="DescTextBox" runat="server" MaxLength="256" Width="300px" /></td>
            </tr>
        </table>
        <table>
            <tr>
                <td>Users<br /><asp:ListBox ID="UserListBox" runat="server" SelectionMode="Multiple" Rows="15" Width="260px" /></td>
                <td>
                    <asp:Button ID="AddButton" runat="server" Text="Add &gt;" CausesValidation="false" OnClick="AddButton_Click" /><br />
                    <asp:Button ID="DelButton" runat="server" Text="&lt; Remove" CausesValidation="false" OnClick="DelButton_Click" />
                </td>
                <td>Members<br /><asp:ListBox ID="GroupListBox" runat="server" SelectionMode="Multiple" Rows="15" Width="260px" /></td>
            </tr>
        </table>
        <asp:Label ID="ErrorLabel" runat="server" ForeColor="Red" Visible="false" /><br />
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <asp:Button ID="GoListButton" runat="server" Text="List" CausesValidation="false" OnClick="GoListButton_Click" />
    </form>
</body>
</html>
