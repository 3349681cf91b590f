<%@ Page Language="C#" Inherits="Domain_FilterConfig" %>
<%@ Register TagPrefix="mc" TagName="Filter" Src="~/Domain/Filter.ascx" %>
<!DOCTYPE html>
<html>
<head>
    <title>Message filters</title>
    <script type="text/javascript">
        function OptionChangeApplied() { alert('The settings are saved.'); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
        <h3>Message filters: <asp:Label ID="TitleLabel" runat="server" /></h3>
        <mc:Filter ID="FromFilterPage" runat="server" Title="Sender" Description="Mail whose sender holds one of these words is refused." />
        <mc:Filter ID="SubjectFilterPage" runat="server" Title="Subject" Description="Mail whose subject holds one of these words is refused." />
        <mc:Filter ID="BodyFilterPage" runat="server" Title="Body" Description="Mail whose body holds one of these words is refused." />
        <mc:Filter ID="AttachFilterPage" runat="server" Title="Attachments" Description="Mail with an attachment of one of these names or extensions is refused." />
        <mc:Filter ID="MailFromFilterPage" runat="server" Title="Sending domains" Description="Mail from these domains is refused." />
        <p>
            <asp:CheckBox ID="SizeCheckBox" runat="server" Text="Refuse mail larger than" />
            <asp:TextBox ID="SizeTextBox" runat="server" Width="80px" Text="0" /> KB
            <asp:RequiredFieldValidator ID="SizeValidator" runat="server" ControlToValidate="SizeTextBox" Text="*" />
            <asp:RangeValidator ID="SizeRangeValidator" runat="server" ControlToValidate="SizeTextBox" Type="Integer" MinimumValue="0" MaximumValue="2147483647" Text="a number" /><br />
            <asp:CheckBox ID="NoTitleCheckBox" runat="server" Text="Refuse mail without a subject" /><br />
            <asp:CheckBox ID="NoLocalCheckBox" runat="server" Text="Refuse mail from outside that claims a sender of this domain" />
        </p>
        <telerik:RadButton ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
    </form>
</body>
</html>
