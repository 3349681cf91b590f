<%@ Page Language="C#" Inherits="Media_ImageManager_Default" %>
<!DOCTYPE html>
<html>
<head>
    <title>Images</title>
    <script type="text/javascript">
        // A folder's node shows its images in the pane beside the tree; a double click renames it.
        var Media_Folder = '';
        function Media_NodeClicked(sender, args) { Media_Folder = args.get_node().get_value(); Media_List(); }
        function Media_List() {
            document.getElementById('ResourcePane').src = 'ResourceList.aspx?subfolders=' + encodeURIComponent(Media_Folder)
                + '&keyword=' + encodeURIComponent(document.getElementById('KeywordBox').value);
        }
        function Media_Command(command) { $find('<%= RadAjaxManager.ClientID %>').ajaxRequest(command); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadAjaxManager ID="RadAjaxManager" runat="server" OnAjaxRequest="RadAjaxManager_AjaxRequest" />
        <a href="javascript:Media_Command('New');">New folder</a> |
        <a href="javascript:if (confirm('Delete this folder and its images?')) Media_Command('Delete');">Delete folder</a> |
        <a href="javascript:Media_Command('Refresh');">Refresh</a> |
        <input type="text" id="KeywordBox" /> <input type="button" value="Search" onclick="Media_List();" />
        <table style="width: 100%"><tr>
            <td style="vertical-align: top; width: 200px">
                <telerik:RadTreeView ID="MainTreeView" runat="server" AllowNodeEditing="true" OnNodeEdit="MainTreeView_NodeEdit" OnClientNodeClicked="Media_NodeClicked" />
            </td>
            <td><iframe id="ResourcePane" name="ResourcePane" src="ResourceList.aspx?subfolders=" style="width: 100%; height: 500px; border: 0"></iframe></td>
        </tr></table>
    </form>
</body>
</html>
