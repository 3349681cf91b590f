<%@ Page Language="C#" Inherits="Domain_Approval_PersonSelectDialog" %>
<!DOCTYPE html>
<html>
<head>
    <title>Select a person</title>
    <script type="text/javascript">
        // Opened by the approval line editor with the entry's key; a member's node hands
        // "name|department|du_id" back to it (part nodes carry "*").
        function OrgzTree_NodeClicked(sender, args) {
            var node = args.get_node(), value = node.get_value();
            if (value == '*')
                return;
            var key = /[?&]key=([^&]*)/.exec(location.search);
            var item = document.querySelector('li[data-value="' + value + '"]');
            var part = item.parentNode.parentNode.getElementsByTagName('a')[0];
            window.opener.SetPerson(key ? key[1] : '', node.get_text(), part ? part.textContent : '', value);
            window.close();
        }
    </script>
</head>
<body>
    <form id="PersonSelectForm" runat="server">
        <telerik:RadComboBox ID="RsOrgzComboBox" runat="server" AutoPostBack="true" OnSelectedIndexChanged="RsOrgzComboBox_SelectedIndexChanged" />
        <telerik:RadTreeView ID="OrgzTree" runat="server" OnClientNodeClicked="OrgzTree_NodeClicked" />
    </form>
</body>
</html>
