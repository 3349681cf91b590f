<%@ Page Language="C#" Inherits="Campaign_Send_CampaignAttach" %>
<!DOCTYPE html>
<html>
<head>
    <title>Attach</title>
</head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <asp:FileUpload ID="FileUpload1" runat="server" />
        <telerik:RadToolBar ID="ActionToolbar" runat="server" OnButtonClick="ActionToolbar_Click">
            <Items>
                <telerik:RadToolBarButton Text="Attach" Value="Upload" />
            </Items>
        </telerik:RadToolBar>
    </form>
</body>
</html>
