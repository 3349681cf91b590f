<%@ Page Language="C#" Inherits="SysAdmin_AdminList" %>
<!DOCTYPE html>
<html>
<head>
    <title>System administrators</title>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadGrid ID="AdminGrid" runat="server" AutoGenerateColumns="false"
            OnNeedDataSource="AdminGrid_NeedDataSource" OnDeleteCommand="AdminGrid_DeleteCommand" OnItemDataBound="AdminGrid_ItemDataBound">
            <MasterTableView DataKeyNames="sa_id">
                <Columns>
                    <telerik:GridBoundColumn DataField="sa_id" HeaderText="ID" />
                    <telerik:GridBoundColumn DataField="sa_name" HeaderText="Name" />
                    <telerik:GridBoundColumn DataField="sa_lastlogon" HeaderText="Last logon" />
                    <telerik:GridButtonColumn UniqueName="DeleteColumn" ButtonType="ImageButton" CommandName="Delete" Text="Delete" ConfirmText="Delete this administrator?" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
