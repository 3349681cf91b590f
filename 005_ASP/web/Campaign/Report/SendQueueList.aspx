<%@ Page Language="C#" Inherits="Campaign_Report_SendQueueList" %>
<!DOCTYPE html>
<html>
<head>
    <title>Send queue</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Send queue: <asp:Label ID="CampaignLabel" runat="server" /></h3>
        <telerik:RadGrid ID="QueueGrid" runat="server" AutoGenerateColumns="false" OnNeedDataSource="QueueGrid_NeedDataSource">
            <MasterTableView NoMasterRecordsText="The queue is empty.">
                <Columns>
                    <telerik:GridBoundColumn DataField="sq_msgid" HeaderText="Message" />
                    <telerik:GridBoundColumn DataField="sq_flag" HeaderText="State" />
                    <telerik:GridBoundColumn DataField="sq_size" HeaderText="Size" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
