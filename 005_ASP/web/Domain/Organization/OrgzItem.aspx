<%@ Page Language="C#" Inherits="Domain_Organization_OrgzItem" %>
<!DOCTYPE html>
<html>
<head>
    <title>Member</title>
    <script type="text/javascript">
        function CloseOnReload() { if (window.opener && window.opener.RefreshTree) window.opener.RefreshTree(); window.close(); }
        function CancelClicked() { window.close(); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <table>
            <tr><td><asp:Localize ID="Localize2" runat="server" Text="Name" /></td>
                <td><asp:TextBox ID="NameTextBox" runat="server" MaxLength="128" />
                    <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="NameTextBox" Text="*" />
                    <asp:RegularExpressionValidator ID="NameValidator" runat="server" ControlToValidate="NameTextBox" ValidationExpression="[^|]*" Text="*" /></td></tr>
            <tr><td><asp:Localize ID="Localize3" runat="server" Text="Titles" /></td>
                <td><telerik:RadComboBox ID="TitleComboBox" runat="server" /></td></tr>
            <tr><td><asp:Localize ID="Localize4" runat="server" Text="View order" /></td>
                <td><telerik:RadNumericTextBox ID="ViewOrderTextBox" runat="server" MinValue="0" /></td></tr>
        </table>
        <telerik:RadButton ID="OKButton" runat="server" Text="OK" OnClick="OKButton_Click" />
        <telerik:RadButton ID="CancelButton" runat="server" Text="Cancel" OnClientClick="CancelClicked(); return false;" />
    </form>
</body>
</html>
