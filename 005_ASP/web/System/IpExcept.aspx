<%@ Page Language="C#" Inherits="System_IpExcept" %>
<!DOCTYPE html>
<html>
<head>
    <title>Exception address</title>
    <script type="text/javascript">
        // Hands the address back to the access list of the SMTP receive settings: "a<ip>" one
        // address, "b<ip>,<mask>" a network, "c<from>,<to>" a range.
        function IpExcept_OK() {
            var type = /[?&]type=(\d)/.exec(location.search), ip = document.getElementById('IpTextBox').value.trim(),
                extra = document.getElementById('ExtraTextBox').value.trim(), kind = document.getElementById('KindList').value;
            if (ip == '' || (kind != 'a' && extra == '')) { alert('Enter the address.'); return; }
            var text = kind == 'a' ? ip : kind == 'b' ? ip + '(' + extra + ')' : ip + '~' + extra;
            window.opener.IpAccess_Added((type ? type[1] : '0') + '|' + text + '|' + kind + ip + (kind == 'a' ? '' : ',' + extra));
            window.close();
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <select id="KindList"><option value="a">Address</option><option value="b">Network (address, mask)</option><option value="c">Range (from, to)</option></select><br />
        <input type="text" id="IpTextBox" /> <input type="text" id="ExtraTextBox" /><br />
        <input type="button" value="OK" onclick="IpExcept_OK();" />
        <input type="button" value="Cancel" onclick="window.close();" />
    </form>
</body>
</html>
