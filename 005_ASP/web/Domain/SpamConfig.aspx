<%@ Page Language="C#" Inherits="Domain_SpamConfig" ValidateRequest="false" %>
<!DOCTYPE html>
<html>
<head>
    <title>Spam settings</title>
    <script type="text/javascript">
        function OptionChangeApplied() { alert('The settings are saved.'); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
        <h3>Spam settings: <asp:Label ID="TitleLabel" runat="server" /> <asp:Label ID="DomainLabel" runat="server" Visible="false" /></h3>
        <fieldset>
            <legend>Checks</legend>
            <asp:CheckBox ID="RcptToCheckBox" runat="server" Text="Refuse mail to more recipients than" />
            <asp:TextBox ID="RcptToTextBox" runat="server" Width="60px" Text="0" />
            <asp:RequiredFieldValidator ID="RcptToRequiredValidator" runat="server" ControlToValidate="RcptToTextBox" Text="*" />
            <asp:RangeValidator ID="RcptToValidator" runat="server" ControlToValidate="RcptToTextBox" Type="Integer" MinimumValue="0" MaximumValue="2147483647" Text="a number" /><br />
            <asp:CheckBox ID="SPFCheckBox" runat="server" Text="Check the sender's IP address by reverse lookup" /><br />
            <asp:CheckBox ID="spf2CheckBox" runat="server" Text="Check the sender's domain by SPF" /><br />
            <asp:CheckBox ID="SpamoutCheckBox" runat="server" Text="Check outbound mail for spam" /><br />
            <asp:CheckBox ID="DkCheckBox" runat="server" Text="Check the sender's policy (DomainKeys)" /><br />
            <asp:CheckBox ID="ContactCheckBox" runat="server" Text="Pass mail from the recipient's contacts" /><br />
            <asp:CheckBox ID="ScriptAttCheckBox" runat="server" Text="Refuse script attachments" /><br />
            <asp:CheckBox ID="PeattCheckBox" runat="server" Text="Refuse executable attachments" /><br />
            <asp:CheckBox ID="VbaCheckBox" runat="server" Text="Refuse documents with macros" />
        </fieldset>
        <fieldset>
            <legend>RBL servers</legend>
            <telerik:RadTreeView ID="RblServerTree" runat="server" CheckBoxes="true" />
            <asp:TextBox ID="RblTextBox" runat="server" />
            <asp:Button ID="RblAddButton" runat="server" Text="Add" CausesValidation="false" OnClick="RblAddButton_Click" />
            <asp:Button ID="RblDelButton" runat="server" Text="Remove selected" CausesValidation="false" OnClick="RblDelButton_Click" />
        </fieldset>
        <fieldset>
            <legend>IP addresses not checked</legend>
            <asp:ListBox ID="SpamExListBox" runat="server" Rows="6" Width="300px" /><br />
            IP <asp:TextBox ID="SpamExTextBox" runat="server" /> Tag <asp:TextBox ID="SpamExTagTextBox" runat="server" />
            <asp:Button ID="SpamExAddButton" runat="server" Text="Add" CausesValidation="false" OnClick="SpamExAddButton_Click" />
            <asp:Button ID="SpamExDelButton" runat="server" Text="Remove" CausesValidation="false" OnClick="SpamExDelButton_Click" />
        </fieldset>
        <fieldset>
            <legend>Domains not checked</legend>
            <asp:ListBox ID="SpamExDomainListBox" runat="server" Rows="6" Width="300px" /><br />
            <asp:TextBox ID="SpamExDomainTextBox" runat="server" />
            <asp:Button ID="SpamExDomainAddButton" runat="server" Text="Add" CausesValidation="false" OnClick="SpamExDomainAddButton_Click" />
            <asp:Button ID="SpamExDomainDelButton" runat="server" Text="Remove" CausesValidation="false" OnClick="SpamExDomainDelButton_Click" />
            <asp:Label ID="SpamExDomainWarningLabel" runat="server" ForeColor="Red" />
        </fieldset>
        <fieldset>
            <legend>Spam summary mail</legend>
            <asp:CheckBox ID="SnApplyCheckBox" runat="server" Text="Send users a summary of their spam" /><br />
            <asp:CheckBox ID="WeekCheckBox1" runat="server" Text="Sun" />
            <asp:CheckBox ID="WeekCheckBox2" runat="server" Text="Mon" />
            <asp:CheckBox ID="WeekCheckBox3" runat="server" Text="Tue" />
            <asp:CheckBox ID="WeekCheckBox4" runat="server" Text="Wed" />
            <asp:CheckBox ID="WeekCheckBox5" runat="server" Text="Thu" />
            <asp:CheckBox ID="WeekCheckBox6" runat="server" Text="Fri" />
            <asp:CheckBox ID="WeekCheckBox7" runat="server" Text="Sat" /><br />
            At <asp:TextBox ID="TimeListTextBox" runat="server" Width="300px" />
            <telerik:RadTimePicker ID="NotifyTimePicker" runat="server" />
            <asp:Button ID="TimeAddButton" runat="server" Text="Add" CausesValidation="false" OnClick="TimeAddButton_Click" /><br />
            From <asp:TextBox ID="FromAddrTextBox" runat="server" /> <asp:TextBox ID="FromNameTextBox" runat="server" /><br />
            Subject <asp:TextBox ID="SubjectTextBox" runat="server" Width="400px" /><br />
            <asp:TextBox ID="BodyTextBox" runat="server" TextMode="MultiLine" Rows="8" Columns="80" /><br />
            Links stay valid for <asp:TextBox ID="LinkValidDayTextBox" runat="server" Width="40px" /> days
        </fieldset>
        <telerik:RadButton ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
    </form>
</body>
</html>
