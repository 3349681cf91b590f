<%@ Page Language="C#" Inherits="_Default" %>
<%@ Register TagPrefix="mc" TagName="MainTree" Src="~/Navigator/MainTree.ascx" %>
<!DOCTYPE html>
<html>
<head>
    <title>MailCarrier</title>
    <style type="text/css">html, body, form { height: 100%; margin: 0; } form { display: flex; flex-direction: column; }</style>
</head>
<body>
    <form id="MainForm" runat="server">
        <div>
            <telerik:RadMenu ID="MainMenu" runat="server" />
            <a href="<%= _helpUrl %>" target="_blank">Help</a>
        </div>
        <telerik:RadSplitter ID="MainSplitter" runat="server">
            <telerik:RadPane ID="LeftPane" runat="server" Width="280px">
                <mc:MainTree ID="MainTree" runat="server" />
            </telerik:RadPane>
            <telerik:RadPane ID="RightPane" runat="server" />
        </telerik:RadSplitter>
    </form>
</body>
</html>
