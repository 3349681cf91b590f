<%@ Page Language="C#" Inherits="Media_ImageManager_MoveOrCopyResource" %>
<!DOCTYPE html>
<html>
<head>
    <title>Choose a folder</title>
    <script type="text/javascript">
        // Hands the chosen folder back to the image list or view that opened this.
        var MoveOrCopy_Folder = null;
        function MoveOrCopy_NodeClicked(sender, args) { MoveOrCopy_Folder = args.get_node().get_value(); }
        function MoveOrCopy_OK() {
            if (MoveOrCopy_Folder == null) { alert('Choose a folder.'); return; }
            window.opener.MoveOrCopyDone('<%= HttpUtility.JavaScriptStringEncode(_mode) %>', MoveOrCopy_Folder);
            window.close();
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadTreeView ID="ResourceTreeView" runat="server" OnClientNodeClicked="MoveOrCopy_NodeClicked" />
        <input type="button" value="OK" onclick="MoveOrCopy_OK();" />
        <input type="button" value="Cancel" onclick="window.close();" />
    </form>
</body>
</html>
