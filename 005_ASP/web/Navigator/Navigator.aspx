<%@ Page Language="C#" Inherits="Navigator_Navigator" %>
<%@ Register TagPrefix="mc" TagName="Navigator" Src="~/Navigator.ascx" %>
<%@ Register TagPrefix="mc" TagName="HelpLink" Src="~/Control/HelpLinkButtonControl.ascx" %>
<!DOCTYPE html>
<html>
<head>
    <title>Mailer</title>
    <style type="text/css">html, body, form { height: 100%; margin: 0; }</style>
</head>
<body>
    <form id="NavigatorForm" runat="server">
        <telerik:RadSplitter ID="MailerSplitter" runat="server">
            <telerik:RadPane ID="NavigatorPane" runat="server" Width="240px">
                <mc:HelpLink ID="HelpLink" runat="server" />
                <mc:Navigator ID="Navigator" runat="server" />
            </telerik:RadPane>
            <telerik:RadPane ID="ContentPane" runat="server" />
        </telerik:RadSplitter>
    </form>
</body>
</html>
