<%@ Page Language="C#" Inherits="MailServer_Archive_HeaderView" %>
<!DOCTYPE html>
<html>
<head>
    <title>Message headers</title>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
        <asp:PlaceHolder ID="MsgHeaderHolder" runat="server" />
        <telerik:RadButton ID="CloseButton" runat="server" Text="Close" OnClientClick="window.close(); return false;" />
    </form>
</body>
</html>
