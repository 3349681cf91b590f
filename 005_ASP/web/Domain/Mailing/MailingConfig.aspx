<%@ Page Language="C#" Inherits="Domain_Mailing_MailingConfig" %>
<!DOCTYPE html>
<html>
<head>
    <title>Mailing list</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Mailing list</h3>
        <telerik:RadTabStrip ID="RadTabStrip1" runat="server" MultiPageID="RadMultiPage1" SelectedIndex="0">
            <Tabs>
                <telerik:RadTab Text="General" />
                <telerik:RadTab Text="Members" />
            </Tabs>
        </telerik:RadTabStrip>
        <telerik:RadMultiPage ID="RadMultiPage1" runat="server" SelectedIndex="0">
            <telerik:RadPageView ID="PageView1" runat="server">
                <table>
                    <tr><td>Account</td><td><asp:TextBox ID="UserTextBox" runat="server" MaxLength="64" /><asp:Label ID="DomainLabel" runat="server" />
                        <asp:RequiredFieldValidator ID="UserValidator" runat="server" ControlToValidate="UserTextBox" Text="*" /></td></tr>
                    <tr><td>Name</td><td><asp:TextBox ID="NameTextBox" runat="server" MaxLength="128" /></td></tr>
                    <tr><td></td><td><asp:CheckBox ID="OnlyAuthCheckBox" runat="server" Text="Only authenticated senders" /></td></tr>
                </table>
                <asp:Label ID="ErrorLabel" runat="server" ForeColor="Red" Visible="false" />
            </telerik:RadPageView>
            <telerik:RadPageView ID="PageView2" runat="server">
                <table>
                    <tr>
                        <td>Members<br /><asp:ListBox ID="MailingListBox" runat="server" Rows="12" Width="260px" SelectionMode="Multiple" /><br />
                            <asp:Button ID="MailingDelButton" runat="server" Text="Remove" CausesValidation="false" OnClick="MailingDelButton_Click" /></td>
                        <td>Address<br /><asp:TextBox ID="EmailTextBox" runat="server" />
                            <asp:Button ID="EmailAddButton" runat="server" Text="Add" CausesValidation="false" OnClick="EmailAddButton_Click" /><br />
                            Users of the domain<br /><asp:ListBox ID="UserListBox" runat="server" Rows="10" Width="260px" SelectionMode="Multiple" /><br />
                            <asp:Button ID="UserAddButton" runat="server" Text="Add" CausesValidation="false" OnClick="UserAddButton_Click" /></td>
                    </tr>
                </table>
            </telerik:RadPageView>
        </telerik:RadMultiPage>
        <telerik:RadButton ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <telerik:RadButton ID="GoListButton" runat="server" Text="List" CausesValidation="false" OnClick="GoListButton_Click" />
    </form>
</body>
</html>
