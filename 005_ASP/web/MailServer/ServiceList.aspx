<%@ Page Language="C#" Inherits="MailServer_ServiceList" %>
<!DOCTYPE html>
<html>
<head>
    <title>Services</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Services</h3>
        <table>
            <tr><td>Host</td><td><asp:TextBox ID="HostTextBox" runat="server" /></td></tr>
            <tr><td>Domain</td><td><asp:TextBox ID="DomainTextBox" runat="server" /></td></tr>
            <tr><td>Account</td><td><asp:TextBox ID="AccountTextBox" runat="server" /></td></tr>
            <tr><td>Password</td><td><asp:TextBox ID="PasswdTextBox" runat="server" TextMode="Password" /></td></tr>
        </table>
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <asp:Label ID="ErrorLabel" runat="server" ForeColor="Red" />
        <telerik:RadGrid ID="ServiceGrid" runat="server" AutoGenerateColumns="false" OnNeedDataSource="ServiceGrid_NeedDataSource">
            <MasterTableView DataKeyNames="Name">
                <Columns>
                    <telerik:GridBoundColumn DataField="Name" HeaderText="Service" />
                    <telerik:GridBoundColumn DataField="DisplayName" HeaderText="Name" />
                    <telerik:GridBoundColumn DataField="State" HeaderText="State" />
                    <telerik:GridTemplateColumn><ItemTemplate>
                        <asp:LinkButton ID="SvcControlButton" runat="server" OnCommand="SvcControlButton_Command" CommandName='<%# GetCommandName((string)Eval("State")) %>'
                            CommandArgument='<%# Eval("Name") %>' Text='<%# GetCommandText((string)Eval("State")) %>' Visible='<%# GetCommandName((string)Eval("State")) != "None" %>' />
                    </ItemTemplate></telerik:GridTemplateColumn>
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
