<%@ Page Language="C#" Inherits="Antivirus_Quarantine" %>
<!DOCTYPE html>
<html>
<head>
    <title>Quarantine</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Quarantine</h3>
    </form>
</body>
</html>
