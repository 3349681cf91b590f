<%@ Page Language="C#" Inherits="Rtds_RtdsConfig" %>
<!DOCTYPE html>
<html>
<head>
    <title>RTDS</title>
    <script type="text/javascript">
        function OptionChangeApplied() { alert('The settings are applied.'); }
        // An exception is one IP (a), an IP and mask (b) or a range (c): "ip|kind|text|value".
        function AddExceptIp() {
            var kind = document.getElementById('ExceptKind').value, ip = document.getElementById('ExceptIp1').value, ip2 = document.getElementById('ExceptIp2').value;
            if (!ip || (kind != 'a' && !ip2))
                return;
            var text = kind == 'a' ? ip : kind == 'b' ? ip + '(' + ip2 + ')' : ip + '~' + ip2;
            $find('RadAjaxManager1').ajaxRequest('ip|' + kind + '|' + text + '|' + kind + ip + (kind == 'a' ? '' : ',' + ip2));
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
        <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
        <h3>RTDS</h3>
        <asp:CheckBox ID="SmtpCheckBox" runat="server" Text="SMTP" />
        <asp:CheckBox ID="Pop3CheckBox" runat="server" Text="POP3" />
        <asp:CheckBox ID="ImapCheckBox" runat="server" Text="IMAP" /><br />
        Exceptions:<br />
        <asp:ListBox ID="ExceptListBox" runat="server" Rows="8" Width="300" /><br />
        <select id="ExceptKind"><option value="a">IP</option><option value="b">IP and mask</option><option value="c">Range</option></select>
        <input type="text" id="ExceptIp1" /> <input type="text" id="ExceptIp2" />
        <input type="button" value="Add" onclick="AddExceptIp()" />
        <telerik:RadButton ID="RemoveButton" runat="server" Text="Remove" OnClick="RemoveButton_Click" /><br />
        <telerik:RadButton ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
    </form>
</body>
</html>
