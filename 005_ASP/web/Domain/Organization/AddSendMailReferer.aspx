<%@ Page Language="C#" Inherits="Domain_Organization_AddSendMailReferer" %>
<!DOCTYPE html>
<html>
<head>
    <title>Send-mail referers</title>
    <script type="text/javascript">
        function CancelClicked() { window.close(); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:DropDownList ID="DomainUserList" runat="server" />
        <telerik:RadButton ID="AddRefererButton" runat="server" Text="Add" OnClick="AddRefererButton_Click" /><br />
        <asp:ListBox ID="RefererListBox" runat="server" Rows="8" />
        <telerik:RadButton ID="DelRefererButton" runat="server" Text="Delete" OnClick="DelRefererButton_Click" /><br />
        <asp:CheckBox ID="AutoCreateCheckBox" runat="server" Text="Create the mailbox and the rule for each referer" /><br />
        <asp:Localize runat="server" Text="Mailbox" />
        <asp:TextBox ID="MailboxNameTextBox" runat="server" MaxLength="64" /><br />
        <asp:Localize runat="server" Text="Rule name" />
        <asp:TextBox ID="MailRuleNameTextBox" runat="server" MaxLength="64" /><br />
        <telerik:RadButton ID="OKButton" runat="server" Text="OK" OnClick="OKButton_Click" />
        <telerik:RadButton ID="CancelButton" runat="server" Text="Cancel" OnClientClick="CancelClicked(); return false;" />
    </form>
</body>
</html>
