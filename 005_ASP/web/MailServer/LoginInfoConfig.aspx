<%@ Page Language="C#" Inherits="MailServer_LoginInfoConfig" %>
<!DOCTYPE html>
<html>
<head>
    <title>Login info</title>
    <script type="text/javascript">
        function OptionChangeApplied() { alert('The settings are saved.'); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
        <h3>Login info</h3>
        Days without a logon before a user counts as unused <asp:TextBox ID="NoLoginDaysTextBox" runat="server" Columns="5" />
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
    </form>
</body>
</html>
