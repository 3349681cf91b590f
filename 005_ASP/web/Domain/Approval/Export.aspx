<%@ Page Language="C#" Inherits="Domain_Approval_Export1" %>
<!DOCTYPE html>
<html>
<head>
    <title>Export</title>
</head>
<body>
    <form id="ExportForm" runat="server">
        <asp:Button ID="OKButton" runat="server" Text="Approvals" OnClick="OKButton_Click" />
        <asp:Button ID="OKButton1" runat="server" Text="Approvals and agreements" OnClick="OKButton1_Click" />
    </form>
</body>
</html>
