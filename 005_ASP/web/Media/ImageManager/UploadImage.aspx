<%@ Page Language="C#" Inherits="Media_ImageManager_UploadImage" %>
<!DOCTYPE html>
<html>
<head>
    <title>Upload images</title>
    <script type="text/javascript">
        // Sent by the page when the images are saved: the list that opened this shows them.
        function UploadComplete() {
            if (window.opener && window.opener.UploadDone)
                window.opener.UploadDone();
            window.close();
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadToolBar ID="AddrBookToolBar" runat="server" OnButtonClick="AddrBookToolBar_ButtonClick">
            <Items><telerik:RadToolBarButton Text="Upload" Value="Upload" /></Items>
        </telerik:RadToolBar>
        <p>JPEG, GIF and PNG images.</p>
        <telerik:RadUpload ID="RadUpload1" runat="server" MaxFileInputsCount="5" />
    </form>
</body>
</html>
