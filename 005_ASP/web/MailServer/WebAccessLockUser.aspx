<%@ Page Language="C#" Inherits="MailServer_WebAccessLockUser" %>
<!DOCTYPE html>
<html>
<head>
    <title>Web access: locked users</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Web access: locked users</h3>
        <telerik:RadButton ID="RefreshButton" runat="server" Text="Refresh" OnClick="RefreshButton_Click" />
        <telerik:RadGrid ID="LockGrid" runat="server" AutoGenerateColumns="false" OnNeedDataSource="LockGrid_NeedDataSource" OnDeleteCommand="LockGrid_DeleteCommand">
            <MasterTableView DataKeyNames="wlk_id">
                <Columns>
                    <telerik:GridBoundColumn DataField="wlk_email" HeaderText="User" HtmlEncode="true" />
                    <telerik:GridBoundColumn DataField="wlk_ip" HeaderText="Client IP" />
                    <telerik:GridBoundColumn DataField="wlk_failcount" HeaderText="Failures" />
                    <telerik:GridBoundColumn DataField="wlk_time" HeaderText="Locked" DataFormatString="{0:s}" />
                    <telerik:GridTemplateColumn><ItemTemplate><asp:LinkButton ID="DeleteButton" runat="server" CommandName="Delete" Text="Unlock" OnClientClick='<%# GetConfirmText((string)Eval("wlk_email"), (string)Eval("wlk_ip")) %>' /></ItemTemplate></telerik:GridTemplateColumn>
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
