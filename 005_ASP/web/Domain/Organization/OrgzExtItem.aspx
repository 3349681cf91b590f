<%@ Page Language="C#" Inherits="Domain_Organization_OrgzExtItem" %>
<!DOCTYPE html>
<html>
<head>
    <title>Outside member</title>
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
            <tr><td><asp:Localize runat="server" Text="Mail address" /></td>
                <td><asp:TextBox ID="MailAddrTextBox" runat="server" MaxLength="256" />
                    <asp:RequiredFieldValidator ID="MailAddrRequired" runat="server" ControlToValidate="MailAddrTextBox" Text="*" /></td></tr>
            <tr><td><asp:Localize runat="server" Text="Titles" /></td>
                <td><telerik:RadComboBox ID="TitleComboBox" runat="server" /></td></tr>
        </table>
        <telerik:RadButton ID="OKButton" runat="server" Text="OK" OnClick="OKButton_Click" />
        <telerik:RadButton ID="CancelButton" runat="server" Text="Cancel" OnClientClick="CancelClicked(); return false;" />
    </form>
</body>
</html>
