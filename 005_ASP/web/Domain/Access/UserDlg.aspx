<%@ Page Language="C#" Inherits="Domain_Access_UserDlg" %>
<!DOCTYPE html>
<html>
<head>
    <title>Users</title>
    <script type="text/javascript">
        // Hands the checked users' ids to the form that opened the dialog.
        function PickDialog_Ok(tree) {
            var nodes = $find(tree).get_checkedNodes(), ids = [];
            for (var i = 0; i < nodes.length; i++)
                if (nodes[i].get_value()) ids.push(nodes[i].get_value());
            if (window.opener && window.opener.ResourceAccess_Return)
                window.opener.ResourceAccess_Return(ids.join(';'));
            window.close();
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
        <asp:Localize ID="Localize1" runat="server" Text="Users" />
        <asp:Localize ID="Localize2" runat="server" Text="Name or ID:" />
        <asp:TextBox ID="NameFilterTextBox" runat="server" />
        <telerik:RadButton ID="FilterButton" runat="server" Text="Search" OnClick="FilterButton_Click" />
        <telerik:RadTreeView ID="UserView" runat="server" CheckBoxes="true" />
        <telerik:RadButton ID="OKButton" runat="server" Text="OK" OnClientClick="PickDialog_Ok('UserView'); return false;" />
        <telerik:RadButton ID="CancelButton" runat="server" Text="Cancel" OnClientClick="window.close(); return false;" />
    </form>
</body>
</html>
