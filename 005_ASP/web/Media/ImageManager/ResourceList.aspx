<%@ Page Language="C#" Inherits="Media_ImageManager_ResourceList" %>
<!DOCTYPE html>
<html>
<head>
    <title>Images</title>
    <script type="text/javascript">
        // The checked images' names, joined with '|', go to the server in the hidden field.
        function SelectResource(box) {
            var names = [], boxes = document.getElementsByName('ResourceCheckBox');
            for (var i = 0; i < boxes.length; i++)
                if (boxes[i].checked)
                    names.push(boxes[i].value);
            document.getElementById('<%= DeletedFilesHiddenField.ClientID %>').value = names.join('|');
        }
        function Resource_Command(command) { $find('<%= RadAjaxManager1.ClientID %>').ajaxRequest(command); }
        function Resource_Upload() { radopen('UploadImage.aspx?subfolders=' + encodeURIComponent('<%= HttpUtility.JavaScriptStringEncode(Request["subfolders"] ?? "") %>'), 'UploadWindow'); }
        function Resource_MoveOrCopy(mode) { radopen('MoveOrCopyResource.aspx?mode=' + mode, 'MoveOrCopyWindow'); }
        // Called back by the folder dialog and the upload page.
        function MoveOrCopyDone(mode, folder) { Resource_Command((mode == 'move' ? 'MoveResource|' : 'CopyResource|') + folder); }
        function UploadDone() { Resource_Command('OnCompletedPostMultipartFormData'); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
        <asp:HiddenField ID="DeletedFilesHiddenField" runat="server" />
        <a href="javascript:Resource_Upload();">Upload</a> |
        <a href="javascript:if (confirm('Delete the checked images?')) Resource_Command('DeleteResource');">Delete</a> |
        <a href="javascript:Resource_MoveOrCopy('move');">Move</a> |
        <a href="javascript:Resource_MoveOrCopy('copy');">Copy</a>
        <asp:DataList ID="ResourceList" runat="server" RepeatColumns="5" RepeatDirection="Horizontal">
            <ItemTemplate><%# GetResource((string)Eval("rs_imgUrl"), (string)Eval("rs_name"), (long)Eval("rs_fileSize")) %><br />
                <%# GetCheckBoxWithFileInfo((string)Eval("rs_name"), (long)Eval("rs_fileSize")) %></ItemTemplate>
        </asp:DataList>
    </form>
</body>
</html>
