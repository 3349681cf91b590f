<%@ Page Language="C#" Inherits="Mail_PermitSend_View" %>
<!DOCTYPE html>
<html>
<head>
    <title>Message</title>
    <style type="text/css">.hide-row { display: none; }</style>
</head>
<body>
    <form id="ViewForm" runat="server">
        <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
        <table>
            <tr><td>From</td><td><asp:Label ID="FromAddrLabel" runat="server" /></td></tr>
            <tr><td>To</td><td><asp:Label ID="ToAddrLabel" runat="server" /></td></tr>
            <tr class="<%= _ccCssClass %>"><td>Cc</td><td><asp:Label ID="CcAddrLabel" runat="server" /></td></tr>
            <tr class="<%= _bccCssClass %>"><td>Bcc</td><td><asp:Label ID="BccAddrLabel" runat="server" /></td></tr>
            <tr><td>Date</td><td><asp:Label ID="RecvDateLabel" runat="server" /></td></tr>
            <tr><td>Subject</td><td><asp:Label ID="SubjectLabel" runat="server" /></td></tr>
            <tr class="<%= _attachCssClass %>"><td>Attachments</td><td><asp:PlaceHolder ID="AttachPane" runat="server" /></td></tr>
            <tr><td>Charset</td><td>
                <select onchange="$find('RadAjaxManager1').ajaxRequest('SetCharset|' + this.value);">
                    <option value="auto">auto</option><option value="utf-8">utf-8</option>
                    <option value="euc-kr">euc-kr</option><option value="iso-2022-jp">iso-2022-jp</option>
                </select></td></tr>
        </table>
        <hr />
        <div><asp:PlaceHolder ID="MsgBodyHolder" runat="server" /></div>
    </form>
</body>
</html>
