<%@ Page Language="C#" Inherits="Domain_User_UserConfig" %>
<!DOCTYPE html>
<html>
<head>
    <title>User</title>
    <script type="text/javascript">
        // Opened from another screen (list=false): hand the new user's id back and close.
        function NewUserCreated(id) { if (window.opener && window.opener.UserCreated) window.opener.UserCreated(id); window.close(); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadTabStrip ID="RadTabStrip1" runat="server" MultiPageID="RadMultiPage1" SelectedIndex="0">
            <Tabs>
                <telerik:RadTab Text="Account" />
                <telerik:RadTab Text="Services" />
                <telerik:RadTab Text="Forwarding" />
                <telerik:RadTab Text="Spam" />
                <telerik:RadTab Text="Groups" />
                <telerik:RadTab Text="Sending" />
                <telerik:RadTab Text="Other" />
                <telerik:RadTab Text="Digital signature" />
            </Tabs>
        </telerik:RadTabStrip>
        <asp:Label ID="ErrorLabel" runat="server" ForeColor="Red" Visible="false" />
        <telerik:RadMultiPage ID="RadMultiPage1" runat="server" SelectedIndex="0">
            <telerik:RadPageView ID="AccountView" runat="server">
                <table>
                    <tr><td>Account</td><td><asp:TextBox ID="UserTextBox" runat="server" /><asp:Label ID="DomainLabel" runat="server" /></td></tr>
                    <tr><td>Second account</td><td><asp:TextBox ID="User2ndTextBox" runat="server" Enabled="false" /><asp:Label ID="DomainLabel2" runat="server" /></td></tr>
                    <tr><td>Name</td><td><asp:TextBox ID="NameTextBox" runat="server" /></td></tr>
                    <tr><td>Password</td><td><asp:TextBox ID="PwdTextBox1" runat="server" TextMode="Password" />
                        <asp:Label ID="PwdLabel" runat="server" Text="Leave empty to keep the password." /></td></tr>
                    <tr><td>Password set</td><td><asp:Label ID="LastChangedDateLabel" runat="server" /></td></tr>
                    <tr><td>Description</td><td><asp:TextBox ID="DescTextBox" runat="server" /></td></tr>
                    <tr><td>Status</td><td><asp:CheckBox ID="UseCheckBox" runat="server" Text="In use" />
                        <asp:CheckBox ID="NoPwdAgeCheckBox" runat="server" Text="Password does not age" />
                        <asp:CheckBox ID="OnlyOutCheckBox" runat="server" Text="Outbound only" /></td></tr>
                    <tr><td>Mailbox size (MB)</td><td><asp:TextBox ID="SizeTextBox" runat="server" /> <asp:Label ID="MBoxUsageLabel" runat="server" />
                        max <asp:Label ID="MaxMboxLabel" runat="server" /></td></tr>
                    <tr><td>File box size (MB)</td><td><asp:TextBox ID="FileboxSizeTextBox" runat="server" /> <asp:Label ID="FBoxUsageLabel" runat="server" />
                        max <asp:Label ID="MaxFboxLabel" runat="server" /></td></tr>
                </table>
            </telerik:RadPageView>
            <telerik:RadPageView ID="ServiceView" runat="server">
                <asp:CheckBox ID="SmtpCheckBox" runat="server" Text="SMTP" />
                <asp:CheckBox ID="Pop3CheckBox" runat="server" Text="POP3" />
                <asp:CheckBox ID="ImapCheckBox" runat="server" Text="IMAP" />
                <asp:CheckBox ID="WebMailCheckBox" runat="server" Text="Web mail" />
                <asp:CheckBox ID="WebMobileCheckBox" runat="server" Text="Mobile app" />
                <asp:CheckBox ID="IpBlockCheckBox" runat="server" Text="Passes the blocked IPs" /><br />
                <asp:CheckBox ID="SmtpExCheckBox" runat="server" Text="SMTP from outside" />
                <asp:CheckBox ID="Pop3ExCheckBox" runat="server" Text="POP3 from outside" />
                <asp:CheckBox ID="ImapExCheckBox" runat="server" Text="IMAP from outside" /><br />
                IMAP client <asp:DropDownList ID="ClientDropDownList" runat="server">
                    <asp:ListItem Value="0" Text="Standard" />
                    <asp:ListItem Value="1" Text="Outlook" />
                    <asp:ListItem Value="2" Text="Mobile" />
                </asp:DropDownList>
            </telerik:RadPageView>
            <telerik:RadPageView ID="ForwardView" runat="server">
                <telerik:RadAjaxPanel ID="RadAjaxPanel2" runat="server">
                    <asp:CheckBox ID="FwApplyCheckBox" runat="server" Text="Forward received mail" AutoPostBack="true" OnCheckedChanged="FwApplyCheckBox_CheckedChanged" />
                    <asp:CheckBox ID="FwCopyCheckBox" runat="server" Text="Keep a copy" /><br />
                    <asp:TextBox ID="FwEmailTextBox" runat="server" />
                    <asp:Button ID="FwAddButton" runat="server" Text="Add" OnClick="FwAddButton_Click" />
                    <asp:Button ID="FwDelButton" runat="server" Text="Remove" OnClick="FwDelButton_Click" /><br />
                    <asp:ListBox ID="FwListBox" runat="server" Rows="6" Width="300px" />
                </telerik:RadAjaxPanel>
            </telerik:RadPageView>
            <telerik:RadPageView ID="SpamView" runat="server">
                <asp:CheckBox ID="SpamSubjectCheckBox" runat="server" Text="Mark the subject" />
                <asp:CheckBox ID="SpamboxCheckBox" runat="server" Text="Copy to the spam box" /><br />
                Refuse character sets:
                <asp:CheckBox ID="CharsetEnCheckBox" runat="server" Text="English" />
                <asp:CheckBox ID="CharsetRuCheckBox" runat="server" Text="Russian" />
                <asp:CheckBox ID="CharsetCnCheckBox" runat="server" Text="Chinese" />
                <asp:CheckBox ID="CharsetJpCheckBox" runat="server" Text="Japanese" />
            </telerik:RadPageView>
            <telerik:RadPageView ID="GroupView" runat="server">
                <table><tr>
                    <td>Groups<br /><asp:ListBox ID="GroupListBox" runat="server" Rows="8" Width="200px" /></td>
                    <td><asp:Button ID="GroupAddButton" runat="server" Text="&gt;" OnClick="GroupAddButton_Click" /><br />
                        <asp:Button ID="GroupDelButton" runat="server" Text="&lt;" OnClick="GroupDelButton_Click" /></td>
                    <td>Member of<br /><asp:ListBox ID="MyGroupListBox" runat="server" Rows="8" Width="200px" /></td>
                </tr></table>
                <asp:Label ID="GroupErrorLabel" runat="server" ForeColor="Red" Visible="false" />
            </telerik:RadPageView>
            <telerik:RadPageView ID="SendView" runat="server">
                <asp:CheckBox ID="BlockCheckBox" runat="server" Text="Block sending" />
                <asp:CheckBox ID="ArchiveCheckBox" runat="server" Text="Archive" /><br />
                Mails a day:
                <asp:RadioButton ID="UnlimitMaxRelayButton" runat="server" GroupName="MaxRelay" Text="No limit" />
                <asp:RadioButton ID="LimitMaxRelayButton" runat="server" GroupName="MaxRelay" Text="At most" />
                <asp:TextBox ID="MaxRelayTextBox" runat="server" Text="100" />
                <asp:Panel ID="AutoRefererPanel" runat="server" Visible="false">
                    <asp:CheckBox ID="AutoRefererCheckBox" runat="server" Text="Add the referees to sent mail" />
                </asp:Panel>
            </telerik:RadPageView>
            <telerik:RadPageView ID="EtcView" runat="server">
                <asp:Panel ID="RefereePanel" runat="server" Visible="false">
                    Referees (; between them) <asp:TextBox ID="RefereeTextBox" runat="server" Width="300px" /><br />
                    OTP: <asp:Label ID="OtpUseLabel" runat="server" />
                    <asp:Button ID="DeleteOtpButton" runat="server" Text="Turn OTP off" OnClick="DeleteOtpButton_Click" />
                </asp:Panel>
                <telerik:RadAjaxPanel ID="RadAjaxPanel3" runat="server" Visible="false" />
                <asp:Panel ID="RetrieePanel" runat="server" Visible="false">
                    <asp:CheckBox ID="RetireeCheckBox" runat="server" Text="Retired from" />
                    <telerik:RadDatePicker ID="RetireDatePicker" runat="server" />
                </asp:Panel>
                <asp:Panel ID="IntranetPanel" runat="server">Intranet zone</asp:Panel>
            </telerik:RadPageView>
            <telerik:RadPageView ID="SignView" runat="server" />
        </telerik:RadMultiPage>
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <asp:Button ID="GoListButton" runat="server" Text="User list" OnClick="GoListButton_Click" />
        <asp:Button ID="CancelButton" runat="server" Text="Close" Visible="false" OnClientClick="window.close(); return false;" />
    </form>
</body>
</html>
