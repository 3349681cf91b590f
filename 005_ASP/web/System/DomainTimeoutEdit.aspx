<%@ Page Language="C#" Inherits="System_DomainTimeoutEdit" %>
<!DOCTYPE html>
<html>
<head>
    <title>Domain time-out</title>
    <script type="text/javascript">
        // Hands the domain and its time-out back to the domain settings page.
        function DomainTimeout_OK() {
            var domain = document.getElementById('DomainBox').value.trim(), value = document.getElementById('TimeoutBox').value.trim();
            if (domain == '' || !/^\d+$/.test(value)) { alert('Enter the domain and the seconds.'); return; }
            window.opener.AddDomainValue('InsertMaxDomainTimeout', domain, value);
            window.close();
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        Domain <input type="text" id="DomainBox" /><br />
        Time-out (seconds) <input type="text" id="TimeoutBox" size="6" /><br />
        <input type="button" value="OK" onclick="DomainTimeout_OK();" />
        <input type="button" value="Cancel" onclick="window.close();" />
    </form>
</body>
</html>
