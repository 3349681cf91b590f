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
</body>
</html>
