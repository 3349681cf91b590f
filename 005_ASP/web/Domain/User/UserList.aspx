<%@ Page Language="C#" Inherits="Domain_User_UserList" %>
<!DOCTYPE html>
<html>
<head>
    <title>Users</title>
    <script type="text/javascript">
        // The user screens of this domain; they come back here when done.
        function GoPage(page) {
            location.href = page + (page.indexOf('?') < 0 ? '?' : '&') + 'domain=<%= _domainId %>&page=<%= _page %>';
            return false;
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        Account <asp:TextBox ID="UserIdTextBox" runat="server" />
        Name <asp:TextBox ID="UserNameTextBox" runat="server" />
        <asp:Button ID="ApplyButton" runat="server" Text="Search" OnClick="ApplyButton_Click" /><br />
        <asp:CheckBox ID="NoComplexCheckBox" runat="server" Text="Passwords breaking the policy" />
        <asp:CheckBox ID="FullMailboxCheckBox" runat="server" Text="Mailboxes 80% full" />
        <asp:CheckBox ID="BlockSendingCheckBox" runat="server" Text="Sending blocked" />
        <asp:CheckBox ID="OvsIpCheckBox" runat="server" Text="Not passing the blocked IPs" />
        <asp:CheckBox ID="RetireeCheckBox" runat="server" Text="Retired" Visible="false" /><br />
        <asp:Button ID="NewButton" runat="server" Text="New user" OnClientClick="return GoPage('UserConfig.aspx?newuser=true');" />
        <asp:Button ID="RestoreButton" runat="server" Text="Restore users" OnClientClick="return GoPage('UserRestore.aspx');" />
        <input type="button" value="Send a mail" onclick="GoPage('SendMail.aspx')" />
        <telerik:RadGrid ID="UserGrid" runat="server" AutoGenerateColumns="false" AllowPaging="true"
            OnNeedDataSource="UserGrid_NeedDataSource" OnDeleteCommand="UserGrid_DeleteCommand">
            <MasterTableView DataKeyNames="du_id">
                <Columns>
                    <telerik:GridHyperLinkColumn HeaderText="Account" DataTextField="du_userId" DataNavigateUrlFields="du_id,dm_id" DataNavigateUrlFormatString="UserConfig.aspx?user={0}&amp;domain={1}" />
                    <telerik:GridHyperLinkColumn HeaderText="Name" DataTextField="du_name" DataNavigateUrlFields="du_id,dm_id" DataNavigateUrlFormatString="UserInfo.aspx?user={0}&amp;domain={1}" />
                    <telerik:GridTemplateColumn HeaderText="Services">
                        <ItemTemplate><%# GetPermitService((int)Eval("du_permitProtocol")) %></ItemTemplate>
                    </telerik:GridTemplateColumn>
                    <telerik:GridTemplateColumn HeaderText="Mailbox">
                        <ItemTemplate><%# GetUsageString((long)Eval("du_usedMboxSize"), (long)Eval("du_permitMboxSize")) %></ItemTemplate>
                    </telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="du_status" HeaderText="In use" />
                    <telerik:GridBoundColumn DataField="du_forward" HeaderText="Forwarding" />
                    <telerik:GridBoundColumn DataField="du_blocksend" HeaderText="Sending blocked" />
                    <telerik:GridBoundColumn DataField="du_pwdpolicy" HeaderText="Password policy" />
                    <telerik:GridBoundColumn DataField="du_otpSecret" HeaderText="OTP" />
                    <telerik:GridTemplateColumn HeaderText="">
                        <ItemTemplate><asp:LinkButton ID="DeleteButton" runat="server" CommandName="Delete" Text="Delete" OnClientClick='<%# GetConfirmText((string)Eval("du_userId")) %>' /></ItemTemplate>
                    </telerik:GridTemplateColumn>
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
