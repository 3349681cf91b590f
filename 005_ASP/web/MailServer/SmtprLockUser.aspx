<%@ Page Language="C#" Inherits="MailServer_SmtprLockUser" %>
<!DOCTYPE html>
<html>
<head>
    <title>SMTP receive: locked users</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>SMTP receive: locked users</h3>
        <telerik:RadButton ID="RefreshButton" runat="server" Text="Refresh" OnClick="RefreshButton_Click" />
        <telerik:RadGrid ID="LockGrid" runat="server" AutoGenerateColumns="false" OnNeedDataSource="LockGrid_NeedDataSource" OnDeleteCommand="LockGrid_DeleteCommand">
            <MasterTableView DataKeyNames="svr_id,uc_email,uc_ip">
                <Columns>
                    <telerik:GridBoundColumn DataField="svr_name" HeaderText="Service" />
                    <telerik:GridBoundColumn DataField="uc_email" HeaderText="User" HtmlEncode="true" />
                    <telerik:GridBoundColumn DataField="uc_ip" HeaderText="Client IP" />
                    <telerik:GridBoundColumn DataField="uc_failcount" HeaderText="Failures" />
                    <telerik:GridBoundColumn DataField="uc_locktime" HeaderText="Locked" DataFormatString="{0:s}" />
                    <telerik:GridTemplateColumn><ItemTemplate><asp:LinkButton ID="DeleteButton" runat="server" CommandName="Delete" Text="Unlock" OnClientClick='<%# GetConfirmText((string)Eval("uc_email"), (string)Eval("uc_ip")) %>' /></ItemTemplate></telerik:GridTemplateColumn>
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
