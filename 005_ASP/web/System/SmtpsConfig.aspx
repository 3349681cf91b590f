<%@ Page Language="C#" Inherits="System_SmtpsConfig" %>
<!DOCTYPE html>
<html>
<head>
    <title>SMTP send settings</title>
    <script type="text/javascript">function optionChanged() { alert('The settings are saved.'); }</script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" />
        Host name (HELO) <asp:TextBox ID="GlobalHostNameTextBox" runat="server" MaxLength="255" /><br />
        <asp:CheckBox ID="TlsCheckBox" runat="server" Text="Use STARTTLS" /><br />
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
    </form>
</body>
</html>
