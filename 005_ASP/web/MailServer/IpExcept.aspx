<%@ Page Language="C#" Inherits="MailServer_IpExcept" %>
<!DOCTYPE html>
<html>
<head>
    <title>IP address</title>
    <script type="text/javascript">
        // An address, an address with its subnet mask, or a range (?select=range: only a range),
        // handed back to the opener's IpExcept_Return(text, value) as "a<ip>", "b<ip>,<mask>" or
        // "c<first>,<last>".
        function IpExcept_Number(ip) {
            var m = /^(\d{1,3})\.(\d{1,3})\.(\d{1,3})\.(\d{1,3})$/.exec(ip.replace(/\s/g, ''));
            if (!m || m[1] > 255 || m[2] > 255 || m[3] > 255 || m[4] > 255) return -1;
            return ((m[1] * 256 + +m[2]) * 256 + +m[3]) * 256 + +m[4];
        }
        function IpExcept_OK() {
            var v = function (id) { return document.getElementById(id).value.replace(/\s/g, ''); };
            var text, value;
            if (document.getElementById('IpType1').checked) {
                if (IpExcept_Number(v('Ip1')) < 0) { alert('Invalid IP address.'); return; }
                text = v('Ip1'); value = 'a' + text;
            } else if (document.getElementById('IpType2').checked) {
                if (IpExcept_Number(v('Ip2Subnet')) < 0 || IpExcept_Number(v('Ip2Mask')) < 0) { alert('Invalid IP address or subnet mask.'); return; }
                text = v('Ip2Subnet') + '(' + v('Ip2Mask') + ')'; value = 'b' + v('Ip2Subnet') + ',' + v('Ip2Mask');
            } else {
                var first = IpExcept_Number(v('Ip3Start')), last = IpExcept_Number(v('Ip3End'));
                if (first <= 0 || last < first) { alert('Invalid IP range: give two addresses, the first not above the last.'); return; }
                text = v('Ip3Start') + '~' + v('Ip3End'); value = 'c' + v('Ip3Start') + ',' + v('Ip3End');
            }
            if (window.opener && window.opener.IpExcept_Return) window.opener.IpExcept_Return(text, value);
            window.close();
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <table>
            <tr><td><input type="radio" id="IpType1" name="IpType" runat="server" /> IP address</td><td><asp:TextBox ID="Ip1" runat="server" /></td></tr>
            <tr><td><input type="radio" id="IpType2" name="IpType" runat="server" /> Subnet</td><td><asp:TextBox ID="Ip2Subnet" runat="server" /> mask <asp:TextBox ID="Ip2Mask" runat="server" /></td></tr>
            <tr><td><input type="radio" id="IpType3" name="IpType" runat="server" /> Range</td><td><input type="text" id="Ip3Start" /> ~ <input type="text" id="Ip3End" /></td></tr>
        </table>
        <input type="button" value="OK" onclick="IpExcept_OK()" />
        <input type="button" value="Cancel" onclick="window.close()" />
    </form>
</body>
</html>
