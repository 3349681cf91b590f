<%@ Page Language="C#" Inherits="MailServer_Archive_MailFrame" %>
<!DOCTYPE html>
<html style="height:100%">
<head>
    <title>Archived message</title>
</head>
<body style="height:100%;margin:0">
    <form id="form1" runat="server" style="height:100%">
        <telerik:RadToolBar ID="RadToolBar1" runat="server" OnButtonClick="RadToolBar1_ButtonClick">
            <Items>
                <telerik:RadToolBarButton Text="UTF-8" Value="Enc_utf-8" />
                <telerik:RadToolBarButton Text="Korean (EUC-KR)" Value="Enc_euc-kr" />
                <telerik:RadToolBarButton Text="Korean (ISO-2022-KR)" Value="Enc_iso-2022-kr" />
                <telerik:RadToolBarButton Text="Japanese (ISO-2022-JP)" Value="Enc_iso-2022-jp" />
                <telerik:RadToolBarButton Text="Western (ISO-8859-1)" Value="Enc_iso-8859-1" />
            </Items>
        </telerik:RadToolBar>
        <a href="HeaderView.aspx?eml=<%= Server.UrlEncode(_emlFile) %>" target="_blank">Headers</a>
        <telerik:RadSplitter ID="RadSplitter1" runat="server" Height="90%">
            <telerik:RadPane ID="MainPane" runat="server" />
        </telerik:RadSplitter>
    </form>
</body>
</html>
