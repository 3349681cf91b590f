<%@ Page Language="C#" Inherits="Domain_PermitSend_Confirmer" %>
<!DOCTYPE html>
<html>
<head>
    <title>Confirmer</title>
</head>
<body>
    <form id="ConfirmerForm" runat="server">
        <asp:Label ID="ErrorLabel" runat="server" ForeColor="Red" Visible="false" />
        <table>
            <tr><td>Confirmer</td><td><telerik:RadComboBox ID="ConfirmerComboBox" runat="server" /></td></tr>
            <tr><td>Description</td><td><asp:TextBox ID="DescTextBox" runat="server" Width="300px" /></td></tr>
            <tr><td colspan="2"><asp:CheckBox ID="AutoApvCheckBox" runat="server" /></td></tr>
        </table>
        <table>
            <tr>
                <td>Users<br />
                    <asp:Button ID="SortByNameButton" runat="server" Text="By name" OnClick="SortByNameButton_Click" />
                    <asp:Button ID="SortByAccountButton" runat="server" Text="By account" OnClick="SortByAccountButton_Click" /><br />
                    <telerik:RadListBox ID="UserListBox" runat="server" SelectionMode="Multiple" Rows="12" Width="240px" /></td>
                <td><asp:Button ID="AddButton" runat="server" Text="&gt;" OnClick="AddButton_Click" /><br />
                    <asp:Button ID="DelButton" runat="server" Text="&lt;" OnClick="DelButton_Click" /></td>
                <td>Senders he confirms<br />
                    <telerik:RadListBox ID="ConfirmListBox" runat="server" SelectionMode="Multiple" Rows="12" Width="240px" /></td>
            </tr>
        </table>
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <asp:Button ID="GoListButton" runat="server" Text="List" OnClick="GoListButton_Click" />
    </form>
</body>
</html>
