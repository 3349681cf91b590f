<%@ Page Language="C#" Inherits="User_SelectImage" %>
<!DOCTYPE html>
<html>
<head>
    <title>Image</title>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadAsyncUpload ID="AsyncUpload" runat="server" OnFileUploaded="AsyncUpload_FileUploaded" />
        <input type="submit" value="Load" />
        <telerik:RadImageEditor ID="ImageEditor" runat="server" OnImageLoading="ImageEditor_ImageLoading" OnImageSaving="ImageEditor_ImageSaving" />
    </form>
    <script type="text/javascript">
        // After Save the editor's argument names the JPEG saved into WebTemp: back to the opener.
        var saved = document.getElementById('ImageEditor').getAttribute('data-argument');
        if (saved && window.opener && window.opener.SelectImage_Return) { window.opener.SelectImage_Return(saved); window.close(); }
    </script>
</body>
</html>
