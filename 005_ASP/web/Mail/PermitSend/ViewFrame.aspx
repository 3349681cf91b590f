<%@ Page Language="C#" Inherits="Mail_PermitSend_ViewFrame" %>
<!DOCTYPE html>
<html>
<head>
    <title>Held message</title>
    <style type="text/css">html, body, form { height: 100%; margin: 0; } iframe { width: 100%; height: 90%; border: 0; }</style>
    <script type="text/javascript">
        // After a confirm or reject: the confirmer's list that opened this window reloads.
        function RefreshOpenerAndClose() {
            if (window.opener && window.opener.RefreshList)
                window.opener.RefreshList();
            window.close();
        }
    </script>
</head>
<body>
    <form id="ViewFrameForm" runat="server">
        <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
        <input type="button" value="Confirm" onclick="$find('RadAjaxManager1').ajaxRequest('Confirm');" />
        <input type="button" value="Reject" onclick="$find('RadAjaxManager1').ajaxRequest('Reject');" />
        <telerik:RadSplitter ID="ViewSplitter" runat="server">
            <telerik:RadPane ID="MainPane" runat="server" />
        </telerik:RadSplitter>
    </form>
</body>
</html>
