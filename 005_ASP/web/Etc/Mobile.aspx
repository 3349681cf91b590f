<%@ Page Language="C#" Inherits="Etc_Mobile" %>
<!DOCTYPE html>
<html>
<head>
    <title>Mobile devices</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Mobile devices</h3>
        <telerik:RadGrid ID="MobileGrid" runat="server" AutoGenerateColumns="false" AllowPaging="true" OnNeedDataSource="MobileGrid_NeedDataSource" OnItemCommand="MobileGrid_ItemCommand">
            <MasterTableView DataKeyNames="du_id,sc_deviceid">
                <Columns>
                    <telerik:GridBoundColumn DataField="du_email" HeaderText="User" />
                    <telerik:GridBoundColumn DataField="du_name" HeaderText="Name" />
                    <telerik:GridBoundColumn DataField="sc_deviceid" HeaderText="Device" />
                    <telerik:GridBoundColumn DataField="sc_devicetype" HeaderText="Type" />
                    <telerik:GridTemplateColumn HeaderText="Last sync"><ItemTemplate><%# GetSyncTime((DateTime)Eval("sc_synctime")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridButtonColumn CommandName="Delete" Text="Remove" ConfirmText="Remove this device?" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
