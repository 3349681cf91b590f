<%@ Page Language="C#" Inherits="Domain_Access_OrgzDlg" %>
<!DOCTYPE html>
<html>
<head>
    <title>Organization</title>
    <script type="text/javascript">
        // Hands the checked parts' ids to the form that opened the dialog.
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
        <telerik:RadComboBox ID="OrgzComboBox" runat="server" AutoPostBack="true" OnSelectedIndexChanged="OrgzComboBox_SelectedIndexChanged" />
        <telerik:RadTreeView ID="OrgzTree" runat="server" CheckBoxes="true" />
        <input type="button" value="OK" onclick="PickDialog_Ok('OrgzTree')" />
        <input type="button" value="Cancel" onclick="window.close()" />
    </form>
</body>
</html>
