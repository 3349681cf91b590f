<%@ Page Language="C#" Inherits="Domain_Organization_OrgzPartSelect" %>
<!DOCTYPE html>
<html>
<head>
    <title>Move the team</title>
    <script type="text/javascript">
        // The team goes under the team clicked; the chart's editor moves it.
        function OrgzTree_NodeClicked(sender, args) {
            if (window.opener && window.opener.MovePart) window.opener.MovePart('<%= _movOrzId %>', args.get_node().get_value());
            window.close();
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadTreeView ID="OrgzTree" runat="server" OnClientNodeClicked="OrgzTree_NodeClicked" />
    </form>
</body>
</html>
