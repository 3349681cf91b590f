<%@ Page Language="C#" Inherits="Media_ImageManager_ResourceView" %>
<!DOCTYPE html>
<html>
<head>
    <title><%= HttpUtility.HtmlEncode(_name) %></title>
    <script type="text/javascript">
        function Resource_Command(command) { $find('<%= RadAjaxManager1.ClientID %>').ajaxRequest(command); }
        function MoveOrCopyDone(mode, folder) { Resource_Command((mode == 'move' ? 'MoveResource|' : 'CopyResource|') + folder); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
        <a href="ResourceList.aspx?subfolders=<%= HttpUtility.UrlEncode(_subFolders) %>">Back to the list</a> |
        <a href="javascript:if (confirm('Delete this image?')) Resource_Command('DeleteResource');">Delete</a> |
        <a href="javascript:radopen('MoveOrCopyResource.aspx?mode=move', 'MoveOrCopyWindow');">Move</a> |
        <a href="javascript:radopen('MoveOrCopyResource.aspx?mode=copy', 'MoveOrCopyWindow');">Copy</a><br />
        <%= HttpUtility.HtmlEncode(_name) %> (<%= HttpUtility.HtmlEncode(_fileSize) %>)<br />
        <asp:Image ID="Image1" runat="server" />
    </form>
</body>
</html>
