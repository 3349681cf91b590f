<%@ Page Language="C#" Inherits="Domain_PermitSend_Settings" %>
<!DOCTYPE html>
<html>
<head>
    <title>Send permission settings</title>
</head>
<body>
    <form id="SettingsForm" runat="server">
        <table>
            <tr><td colspan="2"><asp:CheckBox ID="ApplyCheckBox" runat="server" Text="Hold outgoing mail for confirmation" /></td></tr>
            <tr><td>Days kept</td><td><telerik:RadNumericTextBox ID="RetainDaysTextBox" runat="server" MinValue="1" MaxValue="3650" /></td></tr>
            <tr><td>Mail held</td><td>
                <asp:CheckBox ID="FilterCheckBox0" runat="server" Text="All mail" />
                <asp:CheckBox ID="FilterCheckBox1" runat="server" Text="With attachments" />
                <asp:CheckBox ID="FilterCheckBox2" runat="server" Text="With download links" /></td></tr>
            <tr><td>Download link address</td><td><asp:TextBox ID="FilterUrlTextBox" runat="server" Width="400px" /></td></tr>
            <tr><td colspan="2"><asp:CheckBox ID="RejectMailApplyCheckBox" runat="server" Text="Tell the sender when his mail is rejected" /></td></tr>
            <tr><td>From address</td><td><asp:TextBox ID="FromAddrTextBox" runat="server" Width="300px" /></td></tr>
            <tr><td>From name</td><td><asp:TextBox ID="FromNameTextBox" runat="server" Width="300px" /></td></tr>
            <tr><td>Subject</td><td><asp:TextBox ID="SubjectTextBox" runat="server" Width="400px" /></td></tr>
            <tr><td>Body</td><td><asp:TextBox ID="BodyTextBox" runat="server" TextMode="MultiLine" Rows="8" Width="400px" /></td></tr>
        </table>
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <asp:Button ID="GoListButton" runat="server" Text="List" OnClick="GoListButton_Click" />
    </form>
</body>
</html>
