<%@ Page Language="C#" Inherits="Etc_About2" %>
<%@ Register TagPrefix="mc" TagName="Title" Src="~/Control/TitleControl.ascx" %>
<%@ Register TagPrefix="mc" TagName="HelpLink" Src="~/Help/HelpLinkButtonControl.ascx" %>
<!DOCTYPE html>
<html>
<head>
    <title>About</title>
</head>
<body>
    <form id="AboutForm" runat="server">
        <mc:Title ID="TitleBar" runat="server" Text="MailCarrier" />
        <mc:HelpLink ID="HelpLink" runat="server" />
        <p>Web administration console</p>
    </form>
</body>
</html>
