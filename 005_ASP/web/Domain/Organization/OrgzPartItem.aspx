<%@ Page Language="C#" Inherits="Domain_Organization_OrgzPartItem" %>
<!DOCTYPE html>
<html>
<head>
    <title>Team</title>
    <script type="text/javascript">
        function CloseOnReload() { if (window.opener && window.opener.RefreshTree) window.opener.RefreshTree(); window.close(); }
        function CancelClicked() { window.close(); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <table>
            <tr><td><asp:Localize runat="server" Text="Name" /></td>
                <td><asp:TextBox ID="NameTextBox" runat="server" MaxLength="128" />
                    <asp:RequiredFieldValidator ID="NameRequired" runat="server" ControlToValidate="NameTextBox" Text="*" /></td></tr>
            <tr><td><asp:Localize runat="server" Text="View order" /></td>
                <td><telerik:RadNumericTextBox ID="ViewOrderTextBox" runat="server" MinValue="0" /></td></tr>
        </table>
        <telerik:RadButton ID="OKButton" runat="server" Text="OK" OnClick="OKButton_Click" />
        <telerik:RadButton ID="CancelButton" runat="server" Text="Cancel" OnClientClick="CancelClicked(); return false;" />
    </form>
</body>
</html>
